/*
 * Describes one asset bundle: where it loads from, its version, its preload levels and its lobby.
 * The load type can differ by platform through an override map keyed by the static
 * BundleConfig.CurrentPlatform, and IsIncluded uses that resolved load type to filter bundles as
 * all, local or remote.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
    public class BundleDescription
    {        
		public string Name { get; set; }
		
        public string BaseURL { get; set; }
        
        public string FileName { get; set; }
        
        public int Version { get; set; }        
        
        public int PreloadLevel { get; set; }
        
        public int PreloadVIPLevel { get; set; }
        
        public string UnlockPackageName { get; set; }
        
        /// <summary>
        /// Load type: Local or Remote (from streaming assets or specified by base url)
        /// </summary>
        protected string loadType;
        /// <summary>
        /// An override for the current platform wins; e.g. a base of "Remote" with a Web override
        /// of "Local" reads "Local" while CurrentPlatform is Web.
        /// </summary>
        public string LoadType {
            get {
                if(this.LoadTypeOverrides.ContainsKey(BundleConfig.CurrentPlatform)) {
                    return this.LoadTypeOverrides[BundleConfig.CurrentPlatform];
                }
                return this.loadType;
            }
            set {
                loadType = value;
            }
        }

        protected Dictionary<Platform, string> loadTypeOverrides = new Dictionary<Platform, string>();
        public Dictionary<Platform, string> LoadTypeOverrides 
        {
            get { 
                return this.loadTypeOverrides; 
            }
            set {
               this.loadTypeOverrides = value;
            }
        }

        public string Description{ get; set; }
        
        public int Lobby{ get; set; }
        
        public bool StartUnlocked{ get; set; }
        
        public ViewType ViewType{ get; set; }

        public BundleDescription()
        {
        }

        /// <summary>
        /// Joins the base URL, the platform folder and the lower-cased file name without adding
        /// separators, so each part must carry its own slashes; e.g. "cdn/" + "ios/" + "Reels"
        /// gives "cdn/ios/reels".
        /// </summary>
        public string GetURL(string platformFolder, string versionFolder)
        {
            return BaseURL + platformFolder + FileName.ToLower();
        }

        /// <summary>
        /// Matches are exact and case-sensitive; an enum value outside the three cases throws
        /// ArgumentException.
        /// </summary>
        public bool IsIncluded(IncludedBundles includes) {
            switch(includes) {
            case IncludedBundles.ALL:
                return true;
            case IncludedBundles.LOCAL:
                return this.LoadType == "Local";
            case IncludedBundles.REMOTE:
                return this.LoadType == "Remote";
            default:
                throw new ArgumentException("Unknown includes", includes.ToString());
            }
        }
    }
}

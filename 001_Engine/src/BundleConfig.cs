/*
 * Builds the engine's lobby, ad, gift, experiment and VIP settings from an Excel workbook stream
 * by walking its sheets in order and dispatching each one on its name. A trailing digit marks an
 * experiment variant and a trailing "Holdout" marks a holdout list; both suffixes are stripped
 * before the name is matched, and sheets with other names are skipped. Variant lists are appended
 * into ExperimentalConfig containers, whose Current value the convenience properties expose, so a
 * base sheet and its numbered variants must appear in order. The populate methods here skip the
 * first row as a header and read fixed column positions, while the static FindVersionNumber reads
 * only the ConfigVersion row from its own stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Engine;
using Engine.Config;
using Excel;

namespace Engine
{
    public class BundleConfig : BaseConfig
    {
        private static Dictionary<string, int> sGiftIdMap;

        /// <summary>
        /// Ad placement lists keyed by platform; each AdPlacements sheet replaces the whole list
        /// for its platform, and GetAdPlacements reads from this map.
        /// </summary>
        private Dictionary<Platform, List<AdPlacement>> mAdPlacementMap = new Dictionary<Platform, List<AdPlacement>>();
        
        /// <summary>
        /// Static and shared by every instance; BundleDescription.LoadType reads it to choose a
        /// per-platform load type override.
        /// </summary>
        public static Platform CurrentPlatform { get; set; }
		 
		/// <summary>
		/// Starts empty in the constructor; PopulateHighRollerConfig appends only rows that have a
		/// file name.
		/// </summary>
		public List<HighRollerConfig> HighRollerConfigs { get; set; }
		
        /// <summary>
        /// Starts empty and is rebuilt by PopulateLobbyConfig, which collapses duplicate indexes
        /// and sorts the list by index.
        /// </summary>
        public List<LobbyConfig> Lobbies { get; set; }
        
        public Dictionary<string, int> ExperimentOverrides { get; set; }

        /// <summary>
        /// Stays null until an ExperimentSettings sheet is read, which replaces the whole list.
        /// </summary>
        public List<Experiment> Experiments { get; set; }

        /// <summary>
        /// Stays null until a Gifts sheet is read; GetGift looks gifts up here.
        /// </summary>
        public Dictionary<string, Resource> Gifts { get; set; }
        
        /// <summary>
        /// Returns the selected VIPLounge variant, or null when the selected index is past the
        /// loaded variants; the holdout list is kept apart from the variants.
        /// </summary>
        public List<VIPLoungeConfig> VIPLoungeConfigs { get { return VIPLoungeConfigsVariants.Current; } }

        public ExperimentalConfig<List<VIPLoungeConfig>> VIPLoungeConfigsVariants { get; set; }

        /// <summary>
        /// Set only from a sheet named VIPLoungeHoldout, is not counted among the variants, and
        /// stays null when no such sheet exists.
        /// </summary>
        public List<VIPLoungeConfig> VIPLoungeConfigsHoldout { get; set; }
        
        /// <summary>
        /// Stays null until a LobbyCardColors sheet is read; that sheet's list then replaces it.
        /// </summary>
        public List<LobbyCardColor> LobbyCardColors { get; set; }

        public List<LobbyCarouselItem> LobbyCarouselItems { get; set; }

        /// <summary>
        /// Convenience function to return the current variant value from this config property. Same as accessing 'WatchToEarnConfigVariants.Current'
        /// </summary>
        /// <value>The watch to earn config.</value>
        public WatchToEarnConfig WatchToEarnConfig { get { return WatchToEarnConfigVariants.Current; } }

        /// <summary>
        /// This config can have multiple variants to allow experimentation with the Watch to Earn features.
        /// Each variant is an instance of the WatchToEarnConfig class.
        /// </summary>
		public ExperimentalConfig<WatchToEarnConfig> WatchToEarnConfigVariants { get; set; }

        /// <summary>
        /// This config can have multiple variants to allow experimentation with Ad throttling.
        /// Each variant is a list of Ad Throttles.
        /// </summary>
		public List<AdThrottle> AdThrottles { get { return AdThrottleVariants.Current; } }

		/// <summary>
		/// Variant i comes from the sheet AdThrottles{i}, with the unnumbered sheet as variant 0,
		/// and variants are appended in the order the sheets are read.
		/// </summary>
		public ExperimentalConfig<List<AdThrottle>> AdThrottleVariants { get; set; }
        
        public int LobbyCardsVersion { get; set; }

		public int ConfigVersion { get; set; }
        
        /// <summary>
        /// Convenience function to return the current variant value from this config property. Same as accessing 'BundleVariants.Current'
        /// </summary>
        public List<BundleDescription> Bundles { get { return BundleVariants.Current; } }
		public ExperimentalConfig<List<BundleDescription>> BundleVariants { get; set; }
		public List<BundleDescription> BundleHoldout { get; set; }

        /// <summary>
        /// Convenience function to return the current variant value from this config property. Same as accessing 'LobbyLayoutVariants.Current'
        /// </summary>
		public List<LobbyLayoutConfig> LobbyLayouts { get { return LobbyLayoutVariants.Current; } }
        public ExperimentalConfig<List<LobbyLayoutConfig>> LobbyLayoutVariants { get; set; }
		public List<LobbyLayoutConfig> LobbyLayoutHoldout { get; set; }

        /// <summary>
        /// Creates the lists and variant containers that the populate methods append to;
        /// Experiments, Gifts, LobbyCardColors, LobbyCarouselItems and VIPLoungeConfigsHoldout stay
        /// null until their sheets are read.
        /// </summary>
        public BundleConfig()
        {
            Lobbies = new List<LobbyConfig>();
            HighRollerConfigs = new List<HighRollerConfig>();
            VIPLoungeConfigsVariants = new ExperimentalConfig<List<VIPLoungeConfig>>();
            AdThrottleVariants = new ExperimentalConfig<List<AdThrottle>>();
            WatchToEarnConfigVariants = new ExperimentalConfig<WatchToEarnConfig>();
        }

        /// <summary>
        /// Runs the default constructor first so the containers exist, then uses a do-while over
        /// NextResult so the first sheet is handled before the reader advances to the next one.
        /// </summary>
        public BundleConfig(Stream fileStream) : this()
        {
            using (IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream))
            {
                do
                {
                    string sheetName = excelReader.Name;
                    // Only the last character is parsed, so "AdThrottles12" yields variant 2 and
                    // the name "AdThrottles1", which matches no case; a final 0 also leaves the
                    // name unstripped and unmatched.
                    int variant = TryParseSheetVariant(excelReader.Name);
                    // A variant sheet drops its single digit, e.g. "AdThrottles1" becomes
                    // "AdThrottles" with variant 1.
                    if(variant != 0) {
                        sheetName = sheetName.Substring(0,sheetName.Length-1);
                    }
                    // Holdout is tested on the raw name; "Holdout" ends in a letter, so a holdout
                    // sheet always has variant 0.
                    int holdout = TryParseHoldout(excelReader.Name);
                    // "VIPLoungeHoldout" drops its last seven characters and becomes "VIPLounge"
                    // with holdout 1.
                    if(holdout != 0) {
                        sheetName = sheetName.Substring(0,sheetName.Length-7);
                    }
                    // Only VIPLounge receives the holdout flag; any other trimmed holdout sheet is
                    // handled as variant 0 of its base name.
                    switch (sheetName)
                    {
                        case "HighRoller":
                            PopulateHighRollerConfig(excelReader);
                            break;
                        case "Lobbies":
                            PopulateLobbyConfig(excelReader);
                            break;
                        // Config rows go to the inherited PopulateMachineConfig.
                        case "Config":
                            PopulateMachineConfig(excelReader);
                            break;
                        case "ExperimentSettings":
                            PopulateExperimentOverrides(excelReader);
                            break;
                        case "Gifts":
                            PopulateGifts(excelReader);
                            break;
                        case "VIPLounge":
                            PopulateVIPLoungeConfig(excelReader, variant, holdout);
                            break;
						case "AdThrottles":
							PopulateAdThrottles(excelReader, variant);
							break;
                        case "AdPlacementsIOS":
                            PopulateAdPlacements(excelReader, Platform.IOS);
                            break;
                        case "AdPlacementsAndroid":
                            PopulateAdPlacements(excelReader, Platform.Android);
                            break;
                        case "AdPlacementsAmazon":
							PopulateAdPlacements(excelReader, Platform.Amazon);
							break;
						case "AdPlacementsWeb":
							PopulateAdPlacements(excelReader, Platform.Web);
							break;
                        case "LobbyCardColors":
                            PopulateLobbyCardColors(excelReader);
                            break;
                        case "LobbyCarousel":
                            PopulateLobbyCarousel(excelReader);
                            break;
                        case "WatchToEarn":
							PopulateWatchToEarn(excelReader, variant);
							break;
                    }
                } while (excelReader.NextResult());
            }
        }

        /// <summary>
        /// Returns the sheet name's final character as the variant number, or 0 when that character
        /// is not a digit.
        /// </summary>
        private int TryParseSheetVariant(string sheetName) {
            string lastChar = sheetName.Substring(sheetName.Length-1);
            int variant = 0;
            return int.TryParse(lastChar, out variant) ? variant : 0 ;
        }

        /// <summary>
        /// Returns 1 when the name is longer than seven characters and ends in "Holdout", otherwise
        /// 0; the length test excludes a sheet named just "Holdout".
        /// </summary>
        private int TryParseHoldout(string sheetName) {
            int parsed = 0;

            if(sheetName.Length > 7){
                string lastChars = sheetName.Substring(sheetName.Length-7);
                if(lastChars == "Holdout") {
                    parsed = 1;
                }
            }
            return parsed;
        }

        /// <summary>
        /// Rebuilds LobbyCarouselItems from the rows after the header; rows with an empty first
        /// cell are skipped, and rows whose type text is not a CarouselType name are logged and
        /// left out.
        /// </summary>
        private void PopulateLobbyCarousel(IExcelDataReader excelReader)
        {
            LobbyCarouselItems = new List<LobbyCarouselItem>();
            excelReader.Read();

            // The column count comes from the header row and decides, for every row, which
            // optional columns are read.
            int fieldCount = excelReader.FieldCount;
            
            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0)==true)
                {
                    continue;
                }
                
                string lobbyCarouselTypeString = excelReader.GetString(0);
                
                string experimentName = excelReader.GetString(1);
                int experimentVariant=excelReader.GetInt32(2);
                if (excelReader.IsDBNull(2)==true)
                    experimentVariant=-1;//this is the default case

                if (experimentName==null)
                    experimentName=String.Empty;//this is also the default case

                // gets a bit trickier here, newer columns are optional and should be null if the column wasn't added yet.
                string carouselPrefab = null;
                string carouselImage = null;
                string itemName = null;
                string friendlyName = null;
                
                
                // Columns 3 and 4 are read together; a sheet with exactly four columns has no image.
                if (fieldCount>3)
                {
                    carouselPrefab = excelReader.GetString(3);
                    if (fieldCount > 4)
                        carouselImage = excelReader.GetString(4);
                    
                    if (fieldCount > 5)
                    {
                        itemName = excelReader.GetString(5);

                        if (fieldCount > 6) {
                            friendlyName = excelReader.GetString(6);
                        }
                    }
                }

                try
                {
                    // Enum.Parse matches names case-sensitively and throws for an unknown name,
                    // which the catch below turns into a log line.
                    CarouselType carouselType = (CarouselType) Enum.Parse(typeof (CarouselType), lobbyCarouselTypeString);

                    LobbyCarouselItem lobbyCarouselItem = new LobbyCarouselItem
                    {
                        CarouselType = carouselType,   
                        Experiment=experimentName,
                        Variant=experimentVariant,
                        CarouselPrefab = carouselPrefab,
                        CarouselImage = carouselImage,
                        ItemName = itemName,
                        FriendlyName = friendlyName

                    };

                    LobbyCarouselItems.Add(lobbyCarouselItem);
                }
                catch(Exception e)
                {
                	Logger.Log("Unknown LobbyCarousel type " + 
                    lobbyCarouselTypeString + " found in bundles.bytes. See CarouselType enum for valid entries. \n" +e.Message);
                }
            }
        }

		/// <summary>
		/// Reads a fixed layout: the first row is skipped, and the second column of rows 2, 3 and 4
		/// holds Reward, Cap and the cooldown in whole hours, so 6 gives a six-hour TimeSpan.
		/// </summary>
		private void PopulateWatchToEarn(IExcelDataReader excelReader, int variant)
		{
			WatchToEarnConfig wtConfig = new WatchToEarnConfig();
			excelReader.Read();
			excelReader.Read();
			wtConfig.Reward = excelReader.GetInt32(1);
			excelReader.Read();
			wtConfig.Cap = excelReader.GetInt32(1);
			excelReader.Read();
			wtConfig.Cooldown = new TimeSpan(excelReader.GetInt32(1),0,0);
			// The variant must equal the number of variants already stored, so WatchToEarn,
			// WatchToEarn1 and WatchToEarn2 must come in that order; otherwise it logs and throws
			// InvalidProgramException.
			if (WatchToEarnConfigVariants.ConfigData.Count != variant)
			{
				Logger.Log("Go into Bundle.bytes and make sure have tabs WatchToEarn WatchToEarn1 WatchToEarn2, etc in the *correct order* for however many you need.");
				throw new System.InvalidProgramException(
	                    String.Format("WatchToEarn variant not in order in BundleConfig. Got {0} but expected {1}",
						variant, WatchToEarnConfigVariants.ConfigData.Count));
	        }

			WatchToEarnConfigVariants.ConfigData.Add(wtConfig);
		}

        /// <summary>
        /// Maps each machine name to a packed colour parsed from hexadecimal text, e.g. "FF8000FF"
        /// becomes 0xFF8000FF; rows with an empty first cell are skipped.
        /// </summary>
        private void PopulateLobbyCardColors(IExcelDataReader excelReader)
        {
            List<LobbyCardColor> colors = new List<LobbyCardColor>();
            excelReader.Read();

            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0)==true)
                {
                    continue;
                }
                
                string machineName = excelReader.GetString(0);
                string colorString= excelReader.GetString(1);

                // Kept when the text does not parse, because the empty catch below swallows the
                // failure and leaves 0xFFFFFFFF.
                uint color = uint.MaxValue;

                try
                {
                    color = Convert.ToUInt32(colorString, 16);
                }
                catch
                {
                }

                LobbyCardColor lobbyCardColor = new LobbyCardColor
                {
                    MachineName = machineName,
                    ColorRGBA = color
                };
                
                colors.Add(lobbyCardColor);
            }
            LobbyCardColors = colors;
        }

        /// <summary>
        /// The first seven columns hold the fixed placement fields, and every non-empty cell from
        /// the eighth column onward is added as a network name in column order; the finished list
        /// replaces any earlier list for the platform.
        /// </summary>
        private void PopulateAdPlacements(IExcelDataReader excelReader, Platform platform)
        {
            List<AdPlacement> placements = new List<AdPlacement>();

            // Skip the header row. We use our own headers
            excelReader.Read();

            while (excelReader.Read())
            {
                // Get the networks
                List<string> networks = new List<string>();
                
                // Index 7 is the eighth column; e.g. with ten columns, cells 7, 8 and 9 are
                // checked.
                for (int networkIndex = 7; networkIndex < excelReader.FieldCount; networkIndex++)
                {
                    if (!string.IsNullOrEmpty(excelReader.GetString(networkIndex)))
                    {
                        networks.Add(excelReader.GetString(networkIndex));
                    }
                }

                AdPlacement placement = new AdPlacement()
                {
                    Name = excelReader.GetString(0),
                    ShowToPayers = excelReader.GetBoolean(1),
                    UseNetworkThrottle = excelReader.GetBoolean(2),
                    IsActive = excelReader.GetBoolean(3),
                    IsSale = excelReader.GetBoolean(4),
                    Group = excelReader.GetString(5),
                    SaleCheck = excelReader.GetString(6),
                    Networks = networks
                };
                
                placements.Add(placement);
            }

            mAdPlacementMap[platform] = placements;
        }
        
        /// <summary>
        /// WebGL shares the Web placements. An unknown platform gets a fresh empty list that is not
        /// stored in the map, so adding to it changes nothing in this config.
        /// </summary>
        public List<AdPlacement> GetAdPlacements(Platform platform)
        {
            List<AdPlacement> placements = null;
            if (platform == Platform.WebGL)
                platform = Platform.Web;
            mAdPlacementMap.TryGetValue(platform, out placements);
            if (placements == null)
                placements = new List<AdPlacement>();

            return placements;
        }

		/// <summary>
		/// Each row after the header becomes a name and an integer throttle time. The rows are read
		/// before the order check, so a sheet out of order still throws once it has been read;
		/// AdThrottles must come before AdThrottles1, and so on.
		/// </summary>
		private void PopulateAdThrottles(IExcelDataReader excelReader, int variant)
		{
            List<AdThrottle> throttles = new List<AdThrottle>();

            // No need to watch headers...

			excelReader.Read();

			while (excelReader.Read())
			{
				AdThrottle throttle = new AdThrottle()
				{
					Name = excelReader.GetString(0),
					ThrottleTime = excelReader.GetInt32(1)
				};
				
				throttles.Add(throttle);
			}
			if (AdThrottleVariants.ConfigData.Count != variant)
			{
				Logger.Log("Go into Bundle.bytes and make sure have tabs AdThrottles AdThrottles1 AdThrottles2, etc in the *correct order* for however many you need.");
				throw new System.InvalidProgramException(
	                    String.Format("AdThrottles variant not in order in BundleConfig. Got {0} but expected {1}",
						variant, AdThrottleVariants.ConfigData.Count));
	        }

			AdThrottleVariants.ConfigData.Add(throttles);
		}

        /// <summary>
        /// Replaces Experiments with one entry per row: name, type and integer value, plus a salt
        /// from the fourth column only when the type is exactly "Split"; any other type gets an
        /// empty salt.
        /// </summary>
        private void PopulateExperimentOverrides(IExcelDataReader excelReader)
        {
            Experiments = new List<Experiment>();
            excelReader.Read();
            while (excelReader.Read())
            {
                string name = excelReader.GetString(0);
                string type = excelReader.GetString(1);
                int value = excelReader.GetInt32(2);

                string salt = string.Empty;
                if ( type == "Split" )
                {
                    salt = excelReader.GetString(3);
                }

                Experiments.Add(new Experiment
                {
                    Name = name,
                    Type = type,
                    Value = value,
                    Salt = salt
                    
                });
            }
        }
        
        /// <summary>
        /// Keys each gift by the ID in the first column, so a repeated ID overwrites the earlier
        /// row.
        /// </summary>
        private void PopulateGifts(IExcelDataReader excelReader)
        {
            Gifts = new Dictionary<string, Resource>();
            excelReader.Read();
            while (excelReader.Read())
            {
                string giftId = excelReader.GetString(0);
                string name = excelReader.GetString(1);
                double count = excelReader.GetDouble(2);

                Gifts[giftId] = new Resource
                {
                    Name = name,
                    Count = count
                };
            }
        }

        /// <summary>
        /// An unknown ID falls back to the "Default" gift, so the Gifts sheet needs a Default row
        /// or the lookup throws KeyNotFoundException.
        /// </summary>
        public Resource GetGift(string ID)
        {
            if (Gifts.ContainsKey(ID))
            {
                return Gifts[ID];
            }
            return Gifts["Default"];
        }
        
        /// <summary>
        /// Rows with an empty machine cell are skipped. A holdout sheet only replaces
        /// VIPLoungeConfigsHoldout and skips the order check, so it can appear anywhere; other
        /// sheets must arrive as VIPLounge, VIPLounge1 and so on, each with a variant equal to the
        /// count already stored.
        /// </summary>
        private void PopulateVIPLoungeConfig(IExcelDataReader excelReader, int variant, int holdout)
        {
	        List<VIPLoungeConfig> configList = new List<VIPLoungeConfig>(); 
            excelReader.Read();
                
            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0)==true)
                {
                    continue;
                }
                
                string machine = excelReader.GetString(0);
                int unlockTier = excelReader.GetInt32(1);

                VIPLoungeConfig config = new VIPLoungeConfig
                {
                    MachineName = machine,
                    UnlockTier = unlockTier
                };

                configList.Add(config);
            }
			if (holdout == 1)
			{
				VIPLoungeConfigsHoldout = configList;
			} else {
				if (VIPLoungeConfigsVariants.ConfigData.Count != variant)
				{
					Logger.Log("Go into Bundle.bytes and make sure have tabs VIPLounge VIPLounge1 VIPLounge2, etc in the *correct order* for however many you need.");
					throw new System.InvalidProgramException(
		                    String.Format("VIPLounge variant not in order in BundleConfig. Got {0} but expected {1}",
							variant, VIPLoungeConfigsVariants.ConfigData.Count));
		        }

				VIPLoungeConfigsVariants.ConfigData.Add(configList);
			}
        }

         /// <summary>
         /// Appends one entry per row after the header, skips rows with an empty file name, and
         /// reads CreditAmount as a 64-bit integer.
         /// </summary>
         private void PopulateHighRollerConfig(IExcelDataReader excelReader)
         {
             excelReader.Read();
             while (excelReader.Read())
             {
                    HighRollerConfig config = new HighRollerConfig
                    {
                         Id = excelReader.GetString(0),
                         FileName = excelReader.GetString(1),
                         CreditAmount = excelReader.GetInt64(2),                         
                    };
                    
                    if(!String.IsNullOrEmpty(config.FileName))
                    {
                            HighRollerConfigs.Add(config);
                    }
            }
         }
    
        /// <summary>
        /// Rows with an index of 0 or less are dropped. Afterwards, entries that share an index
        /// collapse to the last one read and the list is sorted by index, so rows 2, 1, 2 leave
        /// lobby 1 followed by the second lobby 2.
        /// </summary>
        private void PopulateLobbyConfig(IExcelDataReader excelReader)
        {
            excelReader.Read();
            while (excelReader.Read())
            {
                LobbyConfig config = new LobbyConfig
                {
                    Index = excelReader.GetInt32(0),
                    Filename = excelReader.GetString(1),
                    IsRemote = excelReader.GetBoolean(2),
                    ScaleBackground = excelReader.GetBoolean(3),
                    Version = excelReader.GetInt32(4)
                };
                
                if (config.Index > 0)
                {
                    Lobbies.Add(config);
                }
            }

            // remove duplicate entries, if any:
            Lobbies = Lobbies.GroupBy(l => l.Index).Select(g => g.Last()).OrderBy(l => l.Index).ToList();

        }

        /// <summary>
        /// Returns the first lobby with a matching index, or null when none matches or the list is
        /// null.
        /// </summary>
        public LobbyConfig GetLobbyConfig(int lobbyIndex)
        {
            if (Lobbies == null)
            {
                return null;
            }
            return Lobbies.FirstOrDefault(l => l.Index == lobbyIndex);
        }
        
        /// <summary>
        /// Tests the file name of the first lobby, which after PopulateLobbyConfig is the one with
        /// the lowest index; the comparison is exact and case-sensitive.
        /// </summary>
        public bool IsFullLobby()
        {
            if (Lobbies == null || Lobbies.Count == 0)
            {
                return false;
            }
        
            return Lobbies[0].Filename == "LobbyFull.unity3d";
        }

        /// <summary>
        /// Applies the same first-lobby test as IsFullLobby, against the ortho lobby file name.
        /// </summary>
        public bool IsOrthoLobby() {
        	if (Lobbies == null || Lobbies.Count == 0)
            {
                return false;
            }
        
            return Lobbies[0].Filename == "LobbyOrtho.unity3d";
        }

        /// <summary>
        /// Applies the same first-lobby test, against the big-cards ortho lobby file name.
        /// </summary>
        public bool IsOrthoLobbyBigCards() {
        	if (Lobbies == null || Lobbies.Count == 0)
            {
                return false;
            }
        
            return Lobbies[0].Filename == "LobbyOrthoBigCards.unity3d";
        }

        /// <summary>
        /// Finds the sheet named Config and returns the second column of the first row whose first
        /// column reads "ConfigVersion", or -1 when there is no such row; it skips no header row
        /// and builds no config.
        /// </summary>
        public static int FindVersionNumber(Stream fileStream)
        {
            using (IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream))
            {
                do
                {
                    if(excelReader.Name == "Config")
                    {
                        while (excelReader.Read())
                        {
                            if(excelReader.GetString(0) == "ConfigVersion")
                            {
                                return excelReader.GetInt32(1);
                            }
                        }
                    }

                } while (excelReader.NextResult());
            }
            return -1;
        }
    }
}

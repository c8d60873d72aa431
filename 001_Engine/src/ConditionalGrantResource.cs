namespace Engine
{
    public class ConditionalGrantResult : Winning
    {
        public ConditionalGrantResult()
        {
        }
        
        public string GrantSource { get; set; }
    }
    
    public class ConditionalResourceGrant
    {
        public ConditionalResourceGrant()
        {
        }
        
        //Source resource that must be earned to trigger a grant of another resource
        public Resource SourceResource { get; set; }
        
        //Resource to be granted if the SourceResource is earned
        public Resource ResultResource { get; set; }
        
        /// <summary>
        /// Scaling is only stored here; its use is not in this file.
        /// </summary>
        public bool Scaling { get; set; }
    }
}

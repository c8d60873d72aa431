/*
 * Defines achievement entries and group rewards, and derives the resource names that track
 * achievement progress and completion. The keys are plain string concatenations: "HR" plus the
 * action plus an optional target for progress, "Completed_" plus the ID for completion, and
 * "HRCompletedGroup" plus the number for a group.
 */
using System.Text;

namespace Engine.Config
{
    public class Achievement
    {
        public Achievement() { }


        public string Id { get; set; }

        public int Group { get; set; }

        public string Title { get; set; }

        public string Icon { get; set; }

        public string Description { get; set; }

        public string Action { get; set; }

        public int Count { get; set; }

        public string Target { get; set; }

        public int CreditReward { get; set; }

        public string GetResourceKey()
        {
            return GetResourceKey(Action, Target);
        }
        
        public string GetCompletionKey()
        {
            return "Completed_" + Id;
        }

        /// <summary>
        /// Records completion with a count of 1 under the completion key and passes the credit
        /// reward to the user as Credits. For a Spin achievement that targets Win or Lose, it then
        /// sets both the HRSpinWin and HRSpinLose counters to zero, for whichever of them exist.
        /// </summary>
        public void Complete(User user)
        {
            user.UpdateResource(new Resource{Name=GetCompletionKey(),Count=1});
            user.UpdateResource(new Resource{Name="Credits",Count=CreditReward});

            if (Action == AchievementAction.Spin.ToString())
            {
                if (Target == "Win" || Target == "Lose")
                {
                    string winKey = GetResourceKey(Action, "Win");
                    string loseKey = GetResourceKey(Action, "Lose");
   
                    if (user.Resources.ContainsKey(winKey))
                    {
                        user.Resources[winKey].Count = 0;
                    }
                
                    if (user.Resources.ContainsKey(loseKey))
                    {
                        user.Resources[loseKey].Count = 0;
                    }
                }
            }
        }

        /// <summary>
        /// A group number of 3 gives "HRCompletedGroup3".
        /// </summary>
        public static string GetGroupCompletionKey(int groupId)
        {
            return "HRCompletedGroup" + groupId;
        }

        /// <summary>
        /// Action "Spin" with target "Win" gives "HRSpinWin"; a null or empty target gives
        /// "HRSpin".
        /// </summary>
        public static string GetResourceKey(string action, string target)
        {
            var sb = new StringBuilder();
            sb.Append("HR" + action);
            
            if (!string.IsNullOrEmpty(target))
            {
                sb.Append(target);
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Uses the enum member's name as the action text.
        /// </summary>
        public static string GetResourceKey(AchievementAction action, string target = null)
        {
            return GetResourceKey(action.ToString(), target);
        }
    }
    
    public class AchievementGroupReward
    {
        public AchievementGroupReward() { }
        
        public int Group { get; set; }

        public string Type { get; set; }

        public int Amount { get; set; }

        public string RewardText { get; set; }
    }
}

/*
 * Runs a lobby prize wheel for one user. Spin spends a spin, then picks a reward: first a
 * WheelFTUE entry matched to the spin count, otherwise a random roll weighted by the rewards'
 * Chance values. It pays that reward from the payout map for the user's level as credits, player
 * XP or free spins, or as a bonus game that awards a machine bundle or credits.
 * LobbyDailyBonusWheelMachine reuses the same spin path but allows one spin per timed period and
 * spends it by recording the collection time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Config;

namespace Engine.Machine
{
	public class LobbyWheelMachine
	{
		public static readonly string SpinAmountKey = "PrizeWheelSpins";
		public static readonly string TimesSpunKey = "TimesPrizeWheelSpun";
		public static readonly string TimesPlayedBonusGameKey = "TimesPlayedBonusGame";

		public List<WheelReward> WheelRewards { get; private set; }
		public List<WheelRewardPayout> WheelPayouts { get; private set; }
		public List<BundleDescription> Bundles { get; private set; }

		protected User User { get; set; }
		private Random Rand { get; set; }
		/// <summary>
		/// Total of all rewards' Chance values, summed once in the constructor; RollForReward
		/// scales its roll by it.
		/// </summary>
		private double WeightSum { get; set; }

		public LobbyWheelMachine(List<WheelReward> rewards, List<WheelRewardPayout> payouts, List<BundleDescription> bundles, User user)
		{
			User = user;
			WheelPayouts = payouts;
			WheelRewards = rewards;
			Bundles = bundles;
			Rand = new Random();

			foreach (WheelReward reward in WheelRewards)
			{
				WeightSum += reward.Chance;
			}
		}

		public virtual int NumberOfSpins { get { return GetNumberOfSpins(User); } }

		public bool CanSpin()
		{
			return NumberOfSpins > 0;
		}

		/// <summary>
		/// Looks up the payout row for the user's current level; a level with no row gives null.
		/// </summary>
		public Dictionary<WheelRewardType, double> GetPayoutMap()
		{
			WheelRewardPayout payout = WheelPayouts.FirstOrDefault((p) => p.Level == User.Level.LevelNum);

			if (payout == null) return null;
			return payout.RewardMap;
		}

		public LobbyWheelResult Spin()
		{
			// Returns null without spending when no spin is available; otherwise the spin is
			// deducted and counted before any reward is chosen.
			if (!CanSpin()) return null;

			WheelReward result = null;

			DeductSpin();
			User.UpdateResource(new Resource{Name = TimesSpunKey, Count = 1});
			if(GameConfig.Instance.WheelFTUE != null)
			{
				// Read after the increment above, so it counts this spin. The first WheelFTUE
				// Prize entry whose Attempt equals it forces the reward; if no wheel reward has
				// that type, the normal roll is used.
				int timesSpun = (int)User.GetResource(TimesSpunKey).Count;
				foreach(WheelFTUEConfig config in GameConfig.Instance.WheelFTUE)
				{
					if(config.Type == WheelFTUEType.Prize && config.Attempt == timesSpun)
					{
						WheelRewardType type = (WheelRewardType)Enum.Parse(typeof(WheelRewardType), config.Result);
						result = WheelRewards.FirstOrDefault((r) => r.RewardType == type);
						break;
					}
				}
			}
			if(result == null)
			{
				result = RollForReward();
			}

			Dictionary<WheelRewardType, double> payouts = GetPayoutMap();
			var reward = new LobbyWheelResult();
			reward.WheelReward = result;
			switch (result.RewardType)
			{
				case WheelRewardType.SmallCredit:
				case WheelRewardType.MediumCredit:
				case WheelRewardType.LargeCredit:
				case WheelRewardType.MassiveCredit:
					reward.CreditGain = payouts[result.RewardType];
					User.Credits += reward.CreditGain;
					break;
				case WheelRewardType.PlayerXP:
					reward.PlayerXPGain = payouts[result.RewardType];
					User.Exp += reward.PlayerXPGain;
					break;
				case WheelRewardType.FreeSpin:
					reward.FreeSpinGain = payouts[result.RewardType];
					User.UpdateResource(new Resource{Name = SpinAmountKey, Count = reward.FreeSpinGain});
                    break;
				case WheelRewardType.BonusGame:
					// The bonus-game count is raised before the WheelFTUE lookup, so an entry's
					// Attempt is matched counting this play.
					User.UpdateResource(new Resource{Name = TimesPlayedBonusGameKey, Count = 1});
					BundleDescription bundle = null;
					if(GameConfig.Instance.WheelFTUE != null)
					{
						int playsBonusGame = (int)User.GetResource(TimesPlayedBonusGameKey).Count;
						foreach(WheelFTUEConfig config in GameConfig.Instance.WheelFTUE)
						{
							if(config.Type == WheelFTUEType.BonusGame && playsBonusGame == config.Attempt)
							{
								bundle = Bundles.FirstOrDefault((b) => b.Name == config.Result);
								break;
							}
						}
					}
					List<BundleDescription> possible = new List<BundleDescription>();
					// Picks one random bundle per lobby tier from 1 upward, stopping at the first
					// tier with no bundles, up to tier 9.
					for(int tier = 1; tier < 10; ++tier)
					{
						BundleDescription[] bundles = Bundles.Where((b) => b.Lobby == tier).ToArray();
						if(bundles.Length == 0) break;

						int index = Rand.Next(0, bundles.Length);
						possible.Add(bundles[index]);
					}
					if(bundle == null && possible.Count > 0)
					{
						// A roll from 0 to 99 picks the tier: 90 to 99 gives tier 3 (10%), 70 to
						// 89 gives tier 2 (20%), and the rest give tier 1 (70%).
						int percent = Rand.Next(0, 100);
						int rarity = 1;
						if(percent >= 90)
						{
							rarity = 3;
						}
						else if(percent >= 70)
						{
							rarity = 2;
						}
						else
						{
							rarity = 1;
						}
						// A tier with no machine falls back to the highest tier there is.
						bundle = possible.FirstOrDefault((b) => b.Lobby == rarity) ?? possible.Last();
					}
					else if(bundle != null && !possible.Contains(bundle))
					{
						// A WheelFTUE bundle stays the award and is added to the shown choices
						// when the random picks missed it.
						possible.Add(bundle);
					}
					reward.AwardedBundle = bundle;
					reward.PossibleBundles = possible.ToArray();
					// Machine XP of 0 unlocks the machine. Otherwise, or with no machine to award,
					// credits are paid: 40000 for tier 2, 75000 for tier 3 and 20000 for any other.
					if (bundle != null && GameConfig.GetMachineXP(bundle, User) == 0)
					{
						string machineXPKey = GameConfig.GetMachineXPResourceKey(bundle);

						User.UpdateResource(new Resource() { Name = machineXPKey, Count = 1});
						reward.isNewMachine = true;
					}
					else
					{
						double creditGain = 20000d;
						if (bundle != null && bundle.Lobby == 2)
						{
							creditGain = 40000d;
						}
						else if (bundle != null && bundle.Lobby == 3)
						{
							creditGain = 75000d;
						}

						User.Credits += creditGain;
						reward.CreditGain += creditGain;
					}
                    break;
			}

			return reward;
		}

		/// <summary>
		/// Spends one spin by lowering the spin-count resource by 1.
		/// </summary>
		protected virtual void DeductSpin()
		{
			User.UpdateResource(new Resource
			{
				Name = SpinAmountKey,
				Count = -1
			});
		}

		/// <summary>
		/// Walks the rewards adding up Chance values and returns the first whose running total
		/// exceeds the roll. For example, chances 5, 3, 2 give WeightSum 10; a roll of 6.4 passes
		/// the first (6.4 &lt; 5 is false) and stops at the second (6.4 &lt; 8). An empty list
		/// returns null.
		/// </summary>
		private WheelReward RollForReward()
		{
			double roll = Rand.NextDouble() * WeightSum;

			double sum = 0;
			WheelReward wheelReward = null;
			foreach(WheelReward reward in WheelRewards)
			{
				if(roll < sum + reward.Chance)
				{
					wheelReward = reward;
					break;
				}
				sum += reward.Chance;
			}
			return wheelReward;
		}

		public static int GetNumberOfSpins(User user)
		{
			return (int)user.GetResource(SpinAmountKey).Count;
		}
	}

	public class LobbyDailyBonusWheelMachine : LobbyWheelMachine
	{
		public LobbyDailyBonusWheelMachine(List<WheelReward> rewards, List<WheelRewardPayout> payouts, List<BundleDescription> bundles, User user)
			: base(rewards, payouts, bundles, user)
		{
		}

		/// <summary>
		/// One spin is available once at least DailyBonusMinuteDuration minutes have passed since
		/// LastCollection, otherwise none; with 1440 minutes, a collection 23 hours ago gives 0.
		/// </summary>
		public override int NumberOfSpins { get { return DateTime.Now - User.LastCollection >= TimeSpan.FromMinutes(User.DailyBonusMinuteDuration) ? 1 : 0; } }


		protected override void DeductSpin()
		{
			// Spending the daily spin only records the collection time, which restarts the wait;
			// the spin-count resource is left untouched.
			User.LastCollection = DateTime.Now;
		}
	}

	public class LobbyWheelResult
	{
		private bool newMachine;
		private BundleDescription[] possibleBundles;
		private BundleDescription awardedBundle;

		public LobbyWheelResult()
		{
		}

		public WheelReward WheelReward { get; set; }
		public double CreditGain { get; set; }
		public double PlayerXPGain { get; set; }
		public double FreeSpinGain { get; set; }

		/// <summary>
		/// These three set-only properties store their values into the private fields above.
		/// </summary>
		public bool isNewMachine { set { newMachine = value; } }
		public BundleDescription[] PossibleBundles { set { possibleBundles = value; } }
		public BundleDescription AwardedBundle { set { awardedBundle = value; } }
	}
}

/*
 * Plays one spin of the triple wheel bonus: GetResult draws the configured number of tickers by
 * weight, picks one weighted stop index per wheel layout, then turns each ticker's offset from its
 * wheel's stop into a payout. Payouts become resources of three kinds: jackpot credits, bet-scaled
 * credits or credit multipliers. GetRewardIndex wraps each offset stop back onto the wheel, and
 * CalculateWins later folds the result's resources into one credit total.
 */
using Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
	public class TripleWheelBonusMachine : BonusMachine
	{
		public TripleWheelConfig Config { get; private set; }

		public TripleWheelBonusMachine(TripleWheelConfig config)
			: base(config)
		{
			this.Config = config;
		}

		public TripleWheelResult GetResult(double betSize, User user, bool sim = false, LCG prng = null)
		{
			var result = new TripleWheelResult();
			result.Tickers = new List<TickerData>();
			// Works on a copy of the config's ticker list so used-up tickers can be removed
			// without changing the config.
			var availableForPick = this.Config.Tickers.Select(item => item).ToList();
			for (var i = 0; i < this.Config.TickersCount; i++)
			{
				// The total is recomputed each round because the pool shrinks when a ticker has
				// used its last offset.
				var totalTickerWeight = 0.0;
				foreach (var item in availableForPick)
				{
					totalTickerWeight += item.Weight;
				}
				TickerConfig lastAvailableTicker = null;

				// Weighted pick: each ticker's weight is subtracted from the scaled roll until the
				// roll falls inside one. Example: weights 2, 3, 5 and a roll of 4.0 skip the first
				// (roll becomes 2.0) and pick the second, since 2.0 < 3.
				var roll = this.NextDouble(prng) * totalTickerWeight;
				foreach (var availableTicker in availableForPick)
				{
					if (roll < availableTicker.Weight)
					{
						// Counts tickers already added for this wheel name; that count selects
						// which entry of the offset and array index lists is used, so the second
						// pick for a wheel takes the second entry.
						var alreadyPickedForThisTickerCount = result.Tickers.Where(t => t.Name == availableTicker.WheelName).ToArray().Length;
						result.Tickers.Add(new TickerData { Name = availableTicker.WheelName, IndexOffset = availableTicker.TickerIndexOffsets[alreadyPickedForThisTickerCount], ArrayIndex = availableTicker.ArrayIndexes[alreadyPickedForThisTickerCount] });

						// Once the entry just used is the last in the offset list, the ticker is
						// marked so it cannot be drawn again and index past the end of its lists.
						if (alreadyPickedForThisTickerCount == availableTicker.TickerIndexOffsets.Count - 1)
						{
							lastAvailableTicker = availableTicker;
						}

						break;
					}
					roll -= availableTicker.Weight;
				}

				// Removal waits until the inner foreach has ended, because changing a list while
				// enumerating it throws.
				if (lastAvailableTicker != null)
				{
					availableForPick.Remove(lastAvailableTicker);
				}
			}

			// Each wheel layout gets one stop index chosen by slice weight, counting the slices
			// skipped. Example: weights 1, 1, 2 and a candidate of 1.5 pass slice 0 (candidate
			// 0.5) and stop at slice 1.
			result.Indexes = new Dictionary<string, int>();
			foreach (var kvp in this.Config.Payouts)
			{
				var totalWeight = 0.0;

				foreach (var item in this.Config.Payouts[kvp.Key])
				{
					totalWeight += item.Weight;
				}

				// Uses prng when one is passed, so a seeded prng makes the wheel stops repeatable.
				var candidate = this.NextDouble(prng) * totalWeight;
				result.Indexes[kvp.Key] = 0;

				foreach (var item in this.Config.Payouts[kvp.Key])
				{
					if (candidate < item.Weight)
					{
						break;
					}
					result.Indexes[kvp.Key]++;
					candidate -= item.Weight;
				}
			}

			// Fetched once for this machine; its MinBet gates all three jackpot types, and its
			// caps are what simulation pays.
			var jackpotConfig = Engine.GameConfig.Instance.GetProgressiveConfigForMachine(this.Config.Name);
			result.Resources = new List<Resource>();
			result.WheelPrizes = new Dictionary<string, double>();
			foreach (var item in result.Tickers)
			{
				if (!result.WheelPrizes.ContainsKey(item.Name))
				{
					result.WheelPrizes[item.Name] = 0;
				}

				// The prize slice is the wheel's stop plus the ticker's offset, wrapped around the
				// wheel.
				var index = this.GetRewardIndex(result, item);
				var payout = this.Config.Payouts[item.Name][index];
				// Starts at zero under the payout's resource name and keeps that only when the
				// ordinary branch sees a resource other than Credits or CreditsMultiplier.
				var res = new Resource { Name = payout.Resource, Count = 0 };

				// A jackpot slice pays a jackpot only when the bet reaches MinBet; otherwise it
				// falls through to the ordinary branch and pays by its Resource like any slice.
				// With sim set the configured cap is paid, otherwise the user's current jackpot
				// amount.
				if (payout.JackpotType == "GrandJackpot" && betSize >= jackpotConfig.MinBet)
				{
					if (sim)
					{
						res = new Resource { Name = "JackpotCredits", Count = jackpotConfig.GrandJackpotCap };
					}
					else
					{
						res = new Resource { Name = "JackpotCredits", Count = user.GetJackpot(this.Config.Name, "GrandJackpot", 0) };
					}

					// When several tickers land on jackpots, JackpotType ends up holding the last
					// one hit.
					result.JackpotType = payout.JackpotType;
					result.WheelPrizes[item.Name] += res.Count;
				}
				else if (payout.JackpotType == "MajorJackpot" && betSize >= jackpotConfig.MinBet)
				{
					if (sim)
					{
						res = new Resource { Name = "JackpotCredits", Count = jackpotConfig.MajorJackpotCap };
					}
					else
					{
						res = new Resource { Name = "JackpotCredits", Count = user.GetJackpot(this.Config.Name, "MajorJackpot", 0) };
					}

					result.JackpotType = payout.JackpotType;
					result.WheelPrizes[item.Name] += res.Count;
				}
				else if (payout.JackpotType == "MiniJackpot" && betSize >= jackpotConfig.MinBet)
				{
					if (sim)
					{
						res = new Resource { Name = "JackpotCredits", Count = jackpotConfig.MiniJackpotCap };
					}
					else
					{
						res = new Resource { Name = "JackpotCredits", Count = user.GetJackpot(this.Config.Name, "MiniJackpot", 0) };
					}

					result.JackpotType = payout.JackpotType;
					result.WheelPrizes[item.Name] += res.Count;
				}
				else
				{
					// Credits scale with the bet, so multiplier 5 on a bet of 2 pays 10; a
					// CreditsMultiplier keeps the raw multiplier for CalculateWins to apply.
					if (payout.Resource == "Credits")
					{
						res = new Resource { Name = "Credits", Count = payout.BetMultiplier * betSize };
					}
					else if (payout.Resource == "CreditsMultiplier")
					{
						res = new Resource { Name = "CreditsMultiplier", Count = payout.BetMultiplier };
					}

					// WheelPrizes adds the raw multiplier here, not the bet-scaled credits, while
					// the jackpot branches add the credit amount.
					result.WheelPrizes[item.Name] += payout.BetMultiplier;
				}

				result.Resources.Add(res);
			}
			return result;
		}

		/// <summary>
		/// Wraps stop plus offset once in either direction, so the offset's size must not exceed
		/// the slice count. On a 12-slice wheel, stop 11 with offset 2 gives 13, wrapped to 1; stop
		/// 0 with offset -1 gives 11.
		/// </summary>
		public int GetRewardIndex(TripleWheelResult result, TickerData data)
		{
			int index = result.Indexes[data.Name] + data.IndexOffset;
			if (index < 0)
			{
				index += this.Config.Payouts[data.Name].Count;
			}
			else if (index >= this.Config.Payouts[data.Name].Count)
			{
				index -= this.Config.Payouts[data.Name].Count;
			}
			return index;
		}

		/// <summary>
		/// Jackpot credits are added unscaled to credits times the summed multipliers; multipliers
		/// add rather than multiply, and with none the factor is 1. Example: credits 10 and 20,
		/// multipliers 2 and 3, jackpot 100 give 100 + 30 × 5 = 250.
		/// </summary>
		public Resource CalculateWins(TripleWheelResult result)
		{
			var res = new Resource { Name = "Credits", Count = 0 };
			var totalCredits = 0.0;
			var totalJackpots = 0.0;
			var totalMultiplier = 0.0;
			foreach (var item in result.Resources)
			{
				switch (item.Name)
				{
					case "Credits":
						totalCredits += item.Count;
						break;
					case "JackpotCredits":
						totalJackpots += item.Count;
						break;
					case "CreditsMultiplier":
						totalMultiplier += item.Count;
						break;
				}
			}

			if (totalMultiplier == 0)
			{
				totalMultiplier = 1.0;
			}
			res.Count = totalJackpots + (totalCredits * totalMultiplier);
			return res;
		}
	}
}

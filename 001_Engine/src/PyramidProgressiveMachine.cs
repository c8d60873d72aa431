/*
 * Pre-builds a whole pyramid pick bonus. BuildWinnings climbs the rows from index 0, drawing
 * weighted results without replacement within each row. A MoveUp sends play to the next row, and
 * an EndBonus or jackpot ends the game. The picks are returned in order. Leftovers of each visited
 * row, and every row never reached, are shuffled into NonWinnings. User flags and per-tier jackpot
 * session counts can force a jackpot tier, and first-time play sets a credit floor before EndBonus
 * is allowed.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
    public class PyramidProgressiveMachine : BonusMachine
    {
        private PyramidProgressiveConfig config;
        
        public PyramidProgressiveMachine(PyramidProgressiveConfig pickConfig) : base(pickConfig)
        {
            config = pickConfig;
        }

        public PyramidProgressiveConfig Config
        {
            get
            {
                return config;
            }
        }

		public Queue<Resource> BuildWinnings(User user, double betAmount, out Queue<Resource> NonWinnings, LCG prng = null)
        {
			Queue<Resource> winnings = new Queue<Resource>();
			NonWinnings = new Queue<Resource>();

			bool requireJackpot = false;

			double totalWinAmount = 0.0;
			double ftueMinWin = 0.0;

			// Only the first call per user sets ftueMinWin to 5, so EndBonus is refused until at
			// least 5 credits (unscaled counts) have been picked.
			if(!user.HasFlag("firstJackpotPlayed"))
			{
				user.SetFlag("firstJackpotPlayed");
				ftueMinWin = PyramidProgressiveConfig.FtueMinWinMult;
			}
			bool firstJackpotUnclaimed = !user.HasFlag("firstJackpotClaimed");

			string ensureBonusName = "";
			// At most one tier is forced, checked in this order: the first-jackpot rule after 3
			// MiniJackpot sessions, then the Grand, Major and Mini bumpers.
			if(firstJackpotUnclaimed && user.GetJackpotSessions(Config.Name, "MiniJackpot") >= PyramidProgressiveConfig.FtueJackpotBumper)
			{
				requireJackpot = true;
				ensureBonusName = "MiniJackpot";
			}
			else if(user.GetJackpotSessions(Config.Name, "GrandJackpot") >= Config.GrandJackpotBumper)
			{
				requireJackpot = true;
				ensureBonusName = "GrandJackpot";
			}
			else if(user.GetJackpotSessions(Config.Name, "MajorJackpot") >= Config.MajorJackpotBumper)
			{
				requireJackpot = true;
				ensureBonusName = "MajorJackpot";
			}
			else if(user.GetJackpotSessions(Config.Name, "MiniJackpot") >= Config.MiniJackpotBumper)
			{
				requireJackpot = true;
				ensureBonusName = "MiniJackpot";
			}

			int rowIndex = 0;
			bool isPlaying = true;

            while (rowIndex < config.PossibleResults.Count)
			{
				// Add all options
				int numPicks = 0;
				List<PyramidProgressiveResult> Pool = new List<PyramidProgressiveResult>();
				foreach (PyramidProgressiveResult result in config.PossibleResults[rowIndex])
				{
					Pool.Add(result);
				}

				// If the forced tier sits in this row, MoveUp is refused, so play stays on the row
				// until the tier is drawn. Otherwise MoveUp may still climb toward a row holding
				// it.
				bool hasAssuredJackpotPosition = requireJackpot && Pool.Exists(item => item.UnscaledWin.Name == ensureBonusName);

				do
				{
					float totalWeight = 0.0f;
					foreach (PyramidProgressiveResult poolResult in Pool)
					{
						totalWeight += poolResult.Weight;
					}
					float randomWeight = (float)NextDouble(prng) * totalWeight;
					int randomResultIndex = 0;
					
					for (int j = 0; j < Pool.Count; j++)
					{
						if (randomWeight < Pool[j].Weight)
						{
							randomResultIndex = j;
							break;
						}
						else
						{
							randomWeight -= Pool[j].Weight;
						}
					}
					PyramidProgressiveResult result = Pool[randomResultIndex];

					if(requireJackpot)
					{
						// continue in a do-while re-tests isPlaying, which is still true, so the
						// rejected result is simply redrawn with the pool unchanged.
						if(result.UnscaledWin.Name == "EndBonus" || (hasAssuredJackpotPosition && result.UnscaledWin.Name == "MoveUp") || (result.UnscaledWin.Name.Contains("Jackpot") && result.UnscaledWin.Name != ensureBonusName))
						{
							continue;
						}
					}
					else
					{
						if (result.UnscaledWin.Name == "EndBonus" || result.UnscaledWin.Name == "MoveUp")
						{
							// Each row needs MinimumPicks minus its index in prize picks before
							// leaving, e.g. MinimumPicks 4 asks for 4 on row 0 and 2 on row 2.
							// numPicks restarts at 0 for each row.
							if(numPicks < this.Config.MinimumPicks - rowIndex)
							{
								continue;
							}
							if(totalWinAmount < ftueMinWin && result.UnscaledWin.Name == "EndBonus")
							{
								continue;
							}
						}
						else
						{
							numPicks++;
						}
					}

					// Scaled wins are rounded down by Round; unscaled ones keep their count.
					winnings.Enqueue(
						new Resource()
						{
							Name = result.UnscaledWin.Name,
							Count = result.ScaleResult ? Round(result.UnscaledWin.Count * betAmount) : result.UnscaledWin.Count
						});
					
					Pool.Remove(result);

					// Adds the unscaled count, so the first-play floor is compared against
					// unscaled credits.
					if(result.UnscaledWin.Name == "Credits")
					{
						totalWinAmount += result.UnscaledWin.Count;
					}
					
					if(result.UnscaledWin.Name == "MoveUp")
					{
						// Just map remaining and move onto next row
						ShuffleRemainingRow(Pool, NonWinnings, betAmount);
						rowIndex++;
						break;
					}
					
					if (result.UnscaledWin.Name == "EndBonus" || result.UnscaledWin.Name.Contains("Jackpot"))
					{
						// The first jackpot actually landed clears the first-jackpot rule for
						// later calls.
						if(firstJackpotUnclaimed && result.UnscaledWin.Name.Contains("Jackpot"))
						{
							user.SetFlag("firstJackpotClaimed");
						}

						ShuffleRemainingRow(Pool, NonWinnings, betAmount);
						rowIndex++;
						isPlaying = false;
						break;
					}
				}
				while (isPlaying);
				
				if(!isPlaying)
				{
					break;
				}
            }

			// Rows above where play stopped are revealed in full, shuffled with the machine's
			// random.
			while(rowIndex < config.PossibleResults.Count)
			{
				List<PyramidProgressiveResult> Pool = new List<PyramidProgressiveResult>();
				foreach (PyramidProgressiveResult result in config.PossibleResults[rowIndex])
				{
					Pool.Add(result);
				}
				
				Pool.Shuffle(random);
				
				foreach (PyramidProgressiveResult poolResult in Pool)
				{
					NonWinnings.Enqueue(new Resource()
					{
						Name = poolResult.UnscaledWin.Name,
						Count = poolResult.ScaleResult ? poolResult.UnscaledWin.Count * betAmount : poolResult.UnscaledWin.Count
					});
				}

				rowIndex++;
			}

            return winnings;
        }

		private double Round(double value)
		{
			// Truncates to millions at or above 1,000,000, to thousands at or above 1,000, and
			// otherwise to a whole number. Examples: 2,345,678 gives 2,000,000, 45,678 gives
			// 45,000 and 999.9 gives 999.
			int divisor = 1;
			if(value >= 1000000)
			{
				divisor = 1000000;
			}
			else if(value >= 1000)
			{
				divisor = 1000;
			}

			return (long)(value / divisor) * divisor;
		}

		private void ShuffleRemainingRow(List<PyramidProgressiveResult> Pool, Queue<Resource> NonWinnings, double betAmount)
		{
			Pool.Shuffle(random);
			
			foreach (PyramidProgressiveResult poolResult in Pool)
			{
				NonWinnings.Enqueue(new Resource()
				{
					Name = poolResult.UnscaledWin.Name,
					Count = poolResult.ScaleResult ? poolResult.UnscaledWin.Count * betAmount : poolResult.UnscaledWin.Count
				});
			}
		}
    }
}

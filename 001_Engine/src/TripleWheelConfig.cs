/*
 * Loads triple wheel bonus settings from a binary Excel workbook: FromFile walks every sheet and
 * dispatches by sheet name, sending the Machine sheet to PopulateMachineConfig, the ticker sheet
 * to the weighted ticker list and each layout sheet to its own weighted payout list.
 * TripleWheelBonusMachine draws from these lists when it spins, and tickers find their wheel
 * through the layout sheet names, which become the Payouts keys.
 */
using Engine;
using Excel;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace Engine
{
	public class TripleWheelConfig : BonusBaseConfig
	{
		public Dictionary<string, List<TripleWheelPayout>> Payouts = new Dictionary<string, List<TripleWheelPayout>>();
		public List<TickerConfig> Tickers = new List<TickerConfig>();

		public TripleWheelConfig() { }

		public int SpinMax { get; set; }
		public int TickersCount { get; set; }

		public static TripleWheelConfig FromFile(Stream fileStream)
		{
			var result = new TripleWheelConfig();
			// The do/while handles the current sheet before calling NextResult, so the first sheet
			// is read too; sheets with other names are ignored.
			using (var excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream))
			{
				do
				{
					switch (excelReader.Name)
					{
						case "Machine":
							result.PopulateMachineConfig(excelReader);
							break;
						case "WheelTickerPicker":
							result.PopulateWheelTickerPickerConfig(excelReader);
							break;
						case "WheelLayoutGreen":
						case "WheelLayoutYellow":
						case "WheelLayoutRed":
							result.PopulateWheelLayoutConfig(excelReader, excelReader.Name);
							break;
					}
				} while (excelReader.NextResult());
			}

			return result;
		}
		private void PopulateWheelTickerPickerConfig(IExcelDataReader excelReader)
		{
			var tickers = new List<TickerConfig>();
			excelReader.Read(); //Skip first row  
			while (excelReader.Read())
			{
				// Rows with an empty first cell are skipped, so blank rows may sit anywhere in the
				// sheet.
				if (excelReader.IsDBNull(0))
				{
					continue;
				}

				// Columns 1 and 2 hold colon-separated integers, e.g. "-1:0:2" becomes [-1, 0, 2].
				// The machine reads both lists with the same index, so the array index list needs
				// at least as many entries as the offsets; a part that is not an integer makes
				// int.Parse throw and stops the load.
				var offsets = excelReader.GetString(1);
				var splitedOffsets = offsets.Split(':');
				var tickerIndexes = new List<int>();
				foreach (var offset in splitedOffsets)
				{
					tickerIndexes.Add(int.Parse(offset));
				}

				var arrayIndexes = excelReader.GetString(2);
				var splitedArrayIndexes = arrayIndexes.Split(':');
				var tickerArrayIndexes = new List<int>();
				foreach (var arrayIndex in splitedArrayIndexes)
				{
					tickerArrayIndexes.Add(int.Parse(arrayIndex));
				}

				// Column 0 must match a layout sheet name, since the machine looks up Payouts by
				// it; column 3 is the pick weight.
				tickers.Add(new TickerConfig
				{
					WheelName = excelReader.GetString(0),
					TickerIndexOffsets = tickerIndexes,
					ArrayIndexes = tickerArrayIndexes,
					Weight = excelReader.GetDouble(3)
				});
			}
			// Assigned only after every row parses, so a throwing row leaves the earlier ticker
			// list in place.
			this.Tickers = tickers;
		}
		private void PopulateWheelLayoutConfig(IExcelDataReader excelReader, string name)
		{
			var payouts = new List<TripleWheelPayout>();
			excelReader.Read();//Skip first row  
			while (excelReader.Read())
			{
				if (excelReader.IsDBNull(0))
				{
					continue;
				}

				// Columns 0 to 5 are resource, bet multiplier, weight, text colour, wedge colour
				// and jackpot type, and every slice has size 1. Row order is wheel order, which
				// stop indexes and ticker offsets count through.
				payouts.Add(new TripleWheelPayout
				{
					Resource = excelReader.GetString(0),
					BetMultiplier = excelReader.GetDouble(1),
					Weight = excelReader.GetDouble(2),
					TextColor = excelReader.GetString(3),
					WedgeColor = excelReader.GetString(4),
					JackpotType = excelReader.GetString(5),
					SliceSize = 1
				});
			}
			// Keyed by sheet name, so each layout sheet fills its own wheel.
			this.Payouts[name] = payouts;
		}

		/// <summary>
		/// True when any slice on any wheel is a GrandJackpot; the break leaves only the inner
		/// loop, which does not change the answer.
		/// </summary>
		public bool HasJackpot()
		{
			bool hasJackpot = false;
			foreach (var payout in this.Payouts)
			{
				foreach (var item in payout.Value)
				{
					if (item.JackpotType == "GrandJackpot")
					{
						hasJackpot = true;
						break;
					}
				}
			}
			return hasJackpot;
		}
		/// <summary>
		/// Returns the three layout sheet names, the keys FromFile gives Payouts when those sheets
		/// are present.
		/// </summary>
		public List<string> GetWheels()
		{
			return new List<string> { "WheelLayoutGreen", "WheelLayoutYellow", "WheelLayoutRed" };
		}
	}
}

/*
 * Loads one numeric column of a CSV file into YValues, then writes those values into a range of
 * frames of an IFrameStorage as one measured quantity, stretching the source range onto the target
 * range by nearest index. LoadCsvFile must run before ImportData. ImportData throws
 * MeasuredDataImporterException when no values are loaded, the storage is empty, or either range
 * is empty or reversed. Frames outside the target range get null for the quantity.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Utilities;
using System;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.Domain.Repository.Import
{
	public class MeasuredDataImporterException : Exception
	{
		public MeasuredDataImporterException(string message) :
			base(message)
		{ }
	}

	public class MeasuredDataImporter
	{
		private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private readonly IFrameStorage _frameStorage;
		private readonly MeasuredQuantityType _measuredDataType;

		public MeasuredDataImporter(IFrameStorage frameStorage, MeasuredQuantityType measuredDataType)
		{
			_frameStorage = frameStorage;
			_measuredDataType = measuredDataType;
		}

		public double[] XValues
		{
			get	
			{
				if (YValues == null)
					return null;

				// X values are just positions, e.g. three loaded values give {0, 1, 2}.
				return Enumerable.Range(0, YValues.Length).Select(item => (double)item).ToArray(); 
			}
		}

		public double[] YValues { get; private set; } 

		public void LoadCsvFile(string inputCsvFile, int valueColumnIndex, CsvFormatter csvFormatter)
		{
			var values = new System.Collections.Generic.List<double>();
			bool isContainsUnrecognized = false;
			bool isContainsIncorrectableIndexes = false;

			using (CsvStreamStringImporter reader = new CsvStreamStringImporter(inputCsvFile, csvFormatter))
			{
				int index = 0;
				string[] lineParts;

				// index counts every line read. A non-numeric first line is skipped without a
				// placeholder, so a header row does not shift the data, while a numeric first line
				// is kept as the first value.
				while ((lineParts = reader.ParseLineTrimmed()) != null)
				{
					// Lines too short for the column add a NaN placeholder, so later values keep
					// their positions.
					if (lineParts.Length > valueColumnIndex)
					{
						double value = lineParts[valueColumnIndex].ConvertToDefault<double>(out bool isConvertable);
						if (isConvertable)
							values.Add(value);
						else if (index > 0)
						{
							values.Add(double.NaN);
							isContainsUnrecognized = true;
						}
					}
					else
					{
						// A short first line still sets the warning flag although no placeholder
						// is added.
						if (index > 0)
							values.Add(double.NaN);
						isContainsIncorrectableIndexes = true;
					}
					index++;
				}
			} // end of using

			// report discrepancies to user...
			if (isContainsUnrecognized)
				Log.Warn("One of the imported lines is empty or has incorrect format!");

			if (isContainsIncorrectableIndexes)
				Log.Warn("Specified column index is out of range in one of the imported lines!");

			// save the result
			YValues = values.ToArray();
		}

		public void ImportData(MeasuredDataImportParams importParams)
		{
			if (YValues == null)
				throw new MeasuredDataImporterException(Properties.Common.noDataToImport);

			if (YValues.Length == 0)
				throw new MeasuredDataImporterException(Properties.Common.noDataToImport);

			if (_frameStorage.Count == 0)
				throw new MeasuredDataImporterException(Properties.Common.noDataInStorages);

			if (importParams.MeasuredDataStartIndex >= importParams.MeasuredDataEndIndex)
				throw new MeasuredDataImporterException(Properties.Common.wrongMeasuredStartAndEnd);

			if (importParams.ImportedDataStartIndex >= importParams.ImportedDataEndIndex)
				throw new MeasuredDataImporterException(Properties.Common.wrongImportStartAndEnd);

			int measuredDataWidth = importParams.MeasuredDataEndIndex - importParams.MeasuredDataStartIndex;
			int importedDataWidth = importParams.ImportedDataEndIndex - importParams.ImportedDataStartIndex;

			// zero all data outside defined range....
			PadByNulls(0, importParams.MeasuredDataStartIndex);
			// Padding starts at MeasuredDataEndIndex, but the loop below runs inclusive of that
			// index and so overwrites the end frame.
			PadByNulls(importParams.MeasuredDataEndIndex, _frameStorage.Count);

			// interpolate all data inside defined range....
			for (int measuredDataIndex = importParams.MeasuredDataStartIndex; measuredDataIndex <= importParams.MeasuredDataEndIndex; measuredDataIndex++)
			{
				double stretchIndex = (double)(measuredDataIndex - importParams.MeasuredDataStartIndex) / measuredDataWidth;
				// Fraction of the measured range, scaled to the imported width and rounded half
				// up. Example: measured 10..20 and imported 0..5; frame 13 gives 0.3, then
				// 0.3*5+0.5 = 2.0, so value 2; frame 20 gives 5.5, truncated to 5.
				int valueIndex = importParams.ImportedDataStartIndex + (int)(stretchIndex * importedDataWidth + 0.5);

				// Clamping makes an imported range past the data repeat the last value; NaN
				// placeholders become null on the frame.
				double newValue = YValues[FitYValueIndex(valueIndex)];
				_frameStorage.GetMeasuredData(measuredDataIndex)
					.ChangeQuantityValue(_measuredDataType, double.IsNaN(newValue) ? null : (double?)newValue); // remove all NaNs...
			}
		}

		private void PadByNulls(int fromInclusive, int toExclusive)
		{
			for (int index = fromInclusive; index < toExclusive; index++)
				_frameStorage.GetMeasuredData(index).ChangeQuantityValue(_measuredDataType, null);
		}

		private int FitYValueIndex(int testedIndex)
		{
			// Clamps into [0, Length-1]; with 4 values, 7 becomes 3 and -2 becomes 0.
			return Math.Max(0, Math.Min(testedIndex, YValues.Length - 1));
		}
	}
}

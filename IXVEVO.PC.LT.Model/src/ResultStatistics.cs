/*
 * Carries size and count metrics for a run's results as plain settable properties, with no checks
 * and no derived values. XmlRoot names the element for XmlSerializer, which writes each public
 * read-write property and needs the public parameterless constructor.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.LT.Model
{
	/// <summary>
	/// Hold data about result size metrics.
	/// </summary>
	[Serializable]
	[XmlRoot("ResultStatistics")]
	public class ResultStatistics
	{
		private int _totalNumberOfEveRecords;
		private int _monitorRecordsNumber;
		private long _diagnosticsSize;
		private int _totalHits;
		private int _totalTransactions;
		private int _totalErrors;
		private long _totalSize;
		private long _compressedSize;
		private long _requiredSpaceByAalysis;
		private int _duration;
		private long _dataSize;
		private long _analyzedCompressedSize;
		private long _analyzedSize;
        /// <summary>
        /// A jagged array, so each inner array is a separate row and rows may differ in length;
        /// XmlSerializer writes it as nested arrays.
        /// </summary>
        private double[][] _runingVusersData;

		/// <summary>
		/// Sizes use long so that byte counts above the int limit of 2,147,483,647 fit, while the
		/// counts of hits, transactions and errors are int.
		/// </summary>
		public long CompressedSize
		{
			get { return _compressedSize; }
			set { _compressedSize = value; }
		}

		public long TotalSize
		{
			get { return _totalSize; }
			set { _totalSize = value; }
		}

		public int TotalHits
		{
			get { return _totalHits; }
			set { _totalHits = value; }
		}

		public int TotalTransactions
		{
			get { return _totalTransactions; }
			set { _totalTransactions = value; }
		}

		public int TotalErrors
		{
			get { return _totalErrors; }
			set { _totalErrors = value; }
		}

		public int TotalNumberOfEveRecords
		{
			get { return _totalNumberOfEveRecords; }
			set { _totalNumberOfEveRecords = value; }
		}

		public int MonitorRecordsNumber
		{
			get { return _monitorRecordsNumber; }
			set { _monitorRecordsNumber = value; }
		}

		public long DiagnosticsSize
		{
			get { return _diagnosticsSize; }
			set { _diagnosticsSize = value; }
		}

		public long RequiredSpaceByAalysis
		{
			get { return _requiredSpaceByAalysis; }
			set { _requiredSpaceByAalysis = value; }
		}

		public int Duration
		{
			get { return _duration; }
			set { _duration = value; }
		}

		public long DataSize
		{
			get { return _dataSize; }
			set { _dataSize = value; }
		}

		public long AnalyzedCompressedSize
		{
			get { return _analyzedCompressedSize; }
			set { _analyzedCompressedSize = value; }
		}

		public long AnalyzedSize
		{
			get { return _analyzedSize; }
			set { _analyzedSize = value; }
		}

        /// <summary>
        /// The getter and setter pass the array reference straight through, so changing the
        /// returned arrays changes this object's data.
        /// </summary>
        public double[][] RuningVusersData
        {
            get { return _runingVusersData; }
            set { _runingVusersData = value; }
        }

	    /// <summary>
	    /// XmlSerializer needs a public parameterless constructor, so removing this one breaks
	    /// deserialization of the type.
	    /// </summary>
	    public ResultStatistics(){}
	    
	}
}

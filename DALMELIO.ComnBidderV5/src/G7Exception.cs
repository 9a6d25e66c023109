using System;

namespace DALMELIO.ComnBidderV5
{
	/// <summary>
	/// A tender or bid file that does not follow the module's rules; the message tells the user why.
	/// </summary>
	public class G7Exception : Exception
	{
		public G7Exception(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// A chapter that could not be merged. MergePath names where it happened, outermost first
	/// ("编制投标文件/一信封"); each level that passes the exception on adds its name.
	/// </summary>
	public class G7MergePdfException : Exception
	{
		public G7MergePdfException(string mergePath, string message, Exception innerException) : base(message, innerException)
		{
			MergePath = mergePath;
		}

		public string MergePath { get; private set; }

		public G7MergePdfException AddMergePath(string path)
		{
			MergePath = string.IsNullOrEmpty(MergePath) ? path : path + "/" + MergePath;
			return this;
		}

		public override string Message
		{
			get { return string.Format("[{0}]{1}", MergePath, base.Message); }
		}
	}
}

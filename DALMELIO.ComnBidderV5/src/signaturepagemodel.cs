/*
 * Holds one document path and opens it in a ProcessDocumentBrowser. While the file is open, a
 * background loop polls every 500 ms and, when AutoEnabled is set and the browser is bound,
 * updates SignedMark on the matching 签章文件 entry; SumErrorCount then reads that mark. CloseFile or
 * a further OpenFile ends the loop through the Polls counter.
 */
using System;
using System.Linq;
using System.Threading;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	public class SignaturePageModel : WorkBenchBaseModel
	{
		private bool Sign = false;
		private bool Bookmark = true;
		private DateTime LastWriteTime = DateTime.Now;
		/// <summary>
		/// Generation counter: each loop keeps running only while Polls still equals the value it
		/// took at start. E.g. OpenFile makes it 1, CloseFile makes it 2, and the loop exits at its
		/// next check.
		/// </summary>
		private volatile int Polls;
		public string File
		{
			get { return _file; }
			private set
			{
				if (string.Equals(_file, value, StringComparison.Ordinal))
				{
					return;
				}

				_file = value;
				RaisePropertyChanged("File");
			}
		}
		private string _file;

		public ProcessDocumentBrowser Browser
		{
			get { return _browser; }
			set
			{
				if (object.Equals(_browser, value))
				{
					return;
				}

				_browser = value;
				RaisePropertyChanged("Browser");
			}
		}
		private ProcessDocumentBrowser _browser;


		public bool AutoEnabled
		{
			get { return _isauto; }
			set
			{
				if (_isauto == value)
				{
					return;
				}

				_isauto = value;
				RaisePropertyChanged("AutoEnabled");
			}
		}
		private bool _isauto;

		/// <summary>
		/// Throws on null or empty paths; this overload leaves AutoEnabled false.
		/// </summary>
		public SignaturePageModel(string file, bool sign, bool bookmark = true)
		{
			if (string.IsNullOrEmpty(file)) throw new Exception("文件不能为空");
			File = file;
			Sign = sign;
			Bookmark = bookmark;
			Browser = new ProcessDocumentBrowser();
		}

		public SignaturePageModel(string file, bool sign, bool isauto, bool bookmark)
		{
			if (string.IsNullOrEmpty(file)) throw new Exception("文件不能为空");
			File = file;
			Sign = sign;
			Bookmark = bookmark;
			AutoEnabled = isauto;
			Browser = new ProcessDocumentBrowser();
		}

		public void OpenFile()
		{
			if (!string.IsNullOrEmpty(File))
			{
				ServiceManager.GuxLogFrameworkAction(FnSort.展开文件, 
					new System.Collections.Generic.Dictionary<string, string> { { "文件名称", System.IO.Path.GetFileName(File)} });
				Browser.OpenDocument(File, Sign, Bookmark);
				// The polling loop runs every 500 ms, including after an error, until the file is
				// closed or opened again.
				var poll = ++Polls;
				GTasker.Run(() =>
				{
					while (poll == Polls)
					{
						try
						{
							if (AutoEnabled && Browser.IsBinded)
							{
								// The file is matched against 签章文件 by output path; a file with no
								// match has no mark to keep.
								var sealFile = DataModel<DModel>.Current.签章文件.FirstOrDefault(p => p.OutputFilePath() == File);
								// With Sign set and no seals in the file, SignedMark is cleared;
								// otherwise it copies SignMark, so with Sign false it always
								// copies.
								if (sealFile != null) sealFile.SignedMark = (GSignature.GetSealCount(File) <= 0 && Sign) ? "" : sealFile.SignMark;
								ServiceManager.UpdateWorkBench();
							}
						}
						catch (Exception er)
						{
							ServiceManager.LogError(er);
						}
						finally
						{ 
							Thread.Sleep(500);
						}
					}
				}, true);
			}
		}

		public void CloseFile()
		{
			if (!string.IsNullOrEmpty(File))
			{
				Polls++;
				Browser.CloseDocument();
				ServiceManager.GuxLogFrameworkAction(FnSort.关闭文件, 
					new System.Collections.Generic.Dictionary<string, string> { { "文件名称", System.IO.Path.GetFileName(File) } });
			}
		}

		public override int SumErrorCount()
		{
			if (AutoEnabled && Sign)
			{
				var sealFile = DataModel<DModel>.Current.签章文件.FirstOrDefault(p => p.OutputFilePath() == File);
				// ErrorCount is recomputed only when both AutoEnabled and Sign are set: 1 while
				// SignedMark differs from SignMark, as after the poll clears it, else 0; otherwise
				// the stored ErrorCount is returned.
				if (sealFile != null) ErrorCount = (sealFile.SignedMark == sealFile.SignMark) ? 0 : 1;
			}

			return ErrorCount;
		}

		public override void UpdateExpr()
		{
		}
	}
}

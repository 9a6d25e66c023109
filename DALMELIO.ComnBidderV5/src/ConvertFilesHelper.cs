/*
 * Merges changed, visible bid-document nodes into their output PDFs and builds navigation menus
 * for them. RunConvert merges the nodes of the two envelope lists, then those of 投标清单 when 是否有清单
 * is set, running DoMergeOneFile for each node on its own task. DoMergeOneFile builds an outline
 * through GetOutLines, merges it with PDFMerger and stamps CONVERT_VERS, the key ChangedFilesCount
 * also tests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	public class ConvertFilesHelper
	{

		/// <summary>
		/// Uses the same changed test as DoMergeOneFile; 投标清单 nodes count only when 是否有清单 is set.
		/// </summary>
		public static int ChangedFilesCount()
		{
			var c = 0;
			c += DataModel<DModel>.Current.一信封投标文件.Where(p => p.IsVisible).Count(p => p.ChangedCount(CONVERT_VERS) > 0);
			c += DataModel<DModel>.Current.二信封投标文件.Where(p => p.IsVisible).Count(p => p.ChangedCount(CONVERT_VERS) > 0);
			if (DataModel<DModel>.Current.招标信息.是否有清单)
			{
				c += DataModel<DModel>.Current.投标清单.Where(p => p.IsVisible).Count(p => p.ChangedCount(CONVERT_VERS) > 0);
			}
			return c;

		}

		public static ObservableCollection<NavMenu> RunConvert()
		{
			var menus = new ObservableCollection<NavMenu>();
			GSignature.CloseAllDocument();
			//合并整个投标文件
			try
			{
				var nodes1 = DataModel<DModel>.Current.一信封投标文件.Where(p => p.IsVisible);
				var nodes2 = DataModel<DModel>.Current.二信封投标文件.Where(p => p.IsVisible);
				// Each visible node is merged on its own task, and WaitAll blocks until every one
				// has finished. A merge failure comes back wrapped in an AggregateException.
				Task.WaitAll(nodes1.Union(nodes2).Select(node => new Task(() => DoMergeOneFile(node))
																.StartNow()).ToArray());
				// Prefixes apply only when both envelopes have visible nodes; otherwise the empty
				// group name leaves "/X", which ReadToNavMenu trims to "X".
				var twoenv = nodes1.Count() > 0 && nodes2.Count() > 0;

				if (nodes1.Count() > 0) menus.AddRange(ReadToNavMenu(twoenv ? "一信封" : "", nodes1.Where(p => File.Exists(p.OutputFilePath()))));//已存在的文档对象
				if (nodes2.Count() > 0) menus.AddRange(ReadToNavMenu(twoenv ? "二信封" : "", nodes2.Where(p => File.Exists(p.OutputFilePath()))));//已存在的文档对象
			}
			catch (G7MergePdfException ex)
			{
				// ReadToNavMenu's own exception arrives here directly, while task failures arrive
				// through the AggregateException filter; any other exception propagates unchanged.
				throw ex.AddMergePath("编制投标文件");
			}
			catch (AggregateException ae) when (ae.InnerException is G7MergePdfException ex)
			{
				throw ex.AddMergePath("编制投标文件");
			}
			//合并清单
			try
			{
				// With 是否有清单 set and no visible 清单 output on disk, ReadToNavMenu throws and the
				// stage name 编制投标清单 is added.
				if (DataModel<DModel>.Current.招标信息.是否有清单)
				{
					Task.WaitAll(DataModel<DModel>.Current.投标清单.Where(p => p.IsVisible).Select(node => new Task(() => DoMergeOneFile(node))
																	.StartNow()).ToArray());
					menus.AddRange(ReadToNavMenu("", DataModel<DModel>.Current.投标清单.Where(p => p.IsVisible).Where(p => File.Exists(p.OutputFilePath()))));//已存在的文档对象
				}
			}
			catch (G7MergePdfException ex)
			{
				throw ex.AddMergePath("编制投标清单");
			}
			catch (AggregateException ae) when (ae.InnerException is G7MergePdfException ex)
			{
				throw ex.AddMergePath("编制投标清单");
			}

			// Reached only when both stages finished without throwing.
			DataModel<DModel>.Current.是否已转换 = true;
			return menus;
		}

		private static IEnumerable<NavMenu> ReadToNavMenu(string groupname, IEnumerable<G7节点> files)
		{
			// An envelope with visible nodes but no output file on disk fails the whole conversion
			// here.
			if (files.Count() <= 0) //没有任何文件时
			{
				throw new G7MergePdfException(groupname, "没有任何文件内容", null);
			}
			// Each entry opens a SignaturePageModel whose sign flag is the inverse of IsAB, with
			// the auto and bookmark flags set.
			var menus = files.Select(node => new NavMenu(string.Format("{0}/{1}", groupname, node.节点名称).TrimStart('/'), new SignaturePageModel(node.OutputFilePath(), node.IsAB == false, true, true), ""));
			return menus;
		}

		private static readonly string CONVERT_VERS = "1.0";
		private static string Watermark
		{
			get
			{
				return "";
			}
		}

		private static void DoMergeOneFile(G7节点 node)
		{
			if (node.ChangedCount(CONVERT_VERS) > 0)
			{
				GFileHelper.FileDelete(node.OutputFilePath(), 5);
				DateTime begin = DateTime.Now;

				var lines = GetOutLines(new ObservableCollection<G7节点> { node }, null);
				// Returning here, after the old output was deleted and before SynSignMark, leaves
				// the node changed and absent from the menus.
				if (!lines.Contains(p => p.FilesCount() > 0)) return;
				// Each parallel merge writes its own temp file in the executable folder.
				var saveFile = Path.Combine(ServiceManager.ExesRoot, $"temp_{node.唯一标识}.pdf");
				new PDFMerger().MergePdfFilesInsertFileName(saveFile, node.OutputFilePath(), lines, false, false, false, false, PDFHelper.InsertNewLines(Watermark, 94));
				node.SynSignMark(CONVERT_VERS);
				// Size is rounded up to whole megabytes, e.g. 1,258,291 bytes is about 1.2 MB and
				// is logged as "2 MB"; the elapsed seconds are not rounded.
				var dic = new Dictionary<string, string>() {
					{ "文件名称", Path.GetFileName(node.OutputFilePath())},
					{"文件大小", string.Format("{0} MB", Math.Ceiling(new FileInfo(node.OutputFilePath()).Length / 1024d / 1024))},
					{"合并耗时", string.Format("{0} 秒",(DateTime.Now - begin).TotalSeconds )}
				};
				ServiceManager.LogAction(FnSort.合并文件, dic);
			}

		}

		/// <summary>转换outline文件结构体</summary>
		private static List<Outline> GetOutLines(ObservableCollection<G7节点> nodes, Outline parent)
		{
			var lines = new List<Outline>();

			foreach (var node in nodes)
			{
				if (!node.IsVisible) continue;//如果不可见，忽略
				var line = new Outline() { title = node.节点名称, Parent = parent };
				if (node is PDF节点)
				{
					var subnode = node as PDF节点;
					line.target = subnode.HasUserFile ? subnode.UserFilePath(): "";
				}
				else if (node is HTML节点)
				{
					var subnode = node as HTML节点;
					// Each HTML node is rendered to a PDF next to its template, named as the
					// template path plus ".pdf", and that copy becomes the target.
					HtmlHelper.SaveHtmlToPDF(subnode.TemplateFilePath(), subnode.PageModel, string.Format("{0}.pdf", subnode.TemplateFilePath()));
					line.target = string.Format("{0}.pdf", subnode.TemplateFilePath());
				}
				// 清单节点 is tested with a separate if, so a node that also matched an earlier branch
				// gets its target from this one.
				if (node is 清单节点)
				{
					var subnode = node as 清单节点;
					line.target = subnode.HasFile ? subnode.FilePath() : "";
				}
				if (node.下级节点?.Count > 0) line.items = GetOutLines(node.下级节点, line);
				lines.Add(line);
			}
			return lines;
		}
	}
}

/*
 * Drives the page that edits the bid-document template tree. The tree is built from the data
 * model's two envelope file lists. Init fills DocTree, subscribes to this model's own
 * PropertyChanged, selects the first visible content node and creates the node commands. Each
 * later change to SelectedNode marks the node selected and loads a page for it into Document,
 * chosen by the node's type. Every command handler checks that a node is selected and that the
 * node's permission flag allows the action. It then throws a message exception that its own catch
 * logs and shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	public class PM_范本模块设置 : WpfPageModel
	{
		public PM_范本模块设置()
		{
			// When both envelopes have files, they sit under two group nodes. Otherwise Union
			// merges them flat; for example, 3 files and 0 files give 3 top-level nodes, and equal
			// items appear once.
			if (DataModel<DModel>.Current.一信封投标文件.Count > 0 && DataModel<DModel>.Current.二信封投标文件.Count > 0)
			{
				Init(new ObservableCollection<G7节点> { new 文件组() { 节点名称 = "一信封", 下级节点 = DataModel<DModel>.Current.一信封投标文件 } , new 文件组() { 节点名称 = "二信封", 下级节点 = DataModel<DModel>.Current.二信封投标文件 } });
			}
			else
			{
				Init(DataModel<DModel>.Current.一信封投标文件.Union(DataModel<DModel>.Current.二信封投标文件));
			}
		}

		/// <summary>
		/// Lets a caller supply any tree instead of the envelope lists; it goes through the same
		/// Init.
		/// </summary>
		public PM_范本模块设置(IEnumerable<G7节点> tree)
		{
			Init(tree);
		}

		#region 属性

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ObservableCollection<G7节点> _DocTree = new ObservableCollection<G7节点>();
		public ObservableCollection<G7节点> DocTree
		{
			get { return _DocTree; }
			set
			{
				if (Equals(_DocTree, value)) return;
				_DocTree = value;
				RaisePropertyChanged("DocTree");
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private G7节点 _SelectedNode;
		public G7节点 SelectedNode
		{
			get { return _SelectedNode; }
			set
			{
				if (Equals(_SelectedNode, value)) return;
				_SelectedNode = value;
				RaisePropertyChanged("SelectedNode");
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private System.Windows.Controls.UserControl _Document;
		public System.Windows.Controls.UserControl Document
		{
			get { return _Document; }
			set
			{
				if (Equals(_Document, value)) return;
				_Document = value;
				RaisePropertyChanged("Document");
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RelayCommand _DeleteNodeCommand;
		/// <summary>
		/// The six command properties are assigned once in Init, and their setters exist only to
		/// raise change notifications.
		/// </summary>
		public RelayCommand DeleteNodeCommand
		{
			get { return _DeleteNodeCommand; }
			set
			{
				if (Equals(_DeleteNodeCommand, value)) return;
				_DeleteNodeCommand = value;
				RaisePropertyChanged("DeleteNodeCommand");
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RelayCommand _ReNameNodeCommand;
		public RelayCommand ReNameNodeCommand
		{
			get { return _ReNameNodeCommand; }
			set
			{
				if (Equals(_ReNameNodeCommand, value)) return;
				_ReNameNodeCommand = value;
				RaisePropertyChanged("ReNameNodeCommand");
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RelayCommand _InsertNodeCommand;
		public RelayCommand InsertNodeCommand
		{
			get { return _InsertNodeCommand; }
			set
			{
				if (Equals(_InsertNodeCommand, value)) return;
				_InsertNodeCommand = value;
				RaisePropertyChanged("InsertNodeCommand");
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RelayCommand _InsertChildNodeCommand;
		public RelayCommand InsertChildNodeCommand
		{
			get { return _InsertChildNodeCommand; }
			set
			{
				if (Equals(_InsertChildNodeCommand, value)) return;
				_InsertChildNodeCommand = value;
				RaisePropertyChanged("InsertChildNodeCommand");
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RelayCommand _MoveUpCommand;
		public RelayCommand MoveUpCommand
		{
			get { return _MoveUpCommand; }
			set
			{
				if (Equals(_MoveUpCommand, value)) return;
				_MoveUpCommand = value;
				RaisePropertyChanged("MoveUpCommand");
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RelayCommand _MoveDownCommand;
		public RelayCommand MoveDownCommand
		{
			get { return _MoveDownCommand; }
			set
			{
				if (Equals(_MoveDownCommand, value)) return;
				_MoveDownCommand = value;
				RaisePropertyChanged("MoveDownCommand");
			}
		}

		#endregion

		#region 方法

		private void Init(IEnumerable<G7节点> tree)
		{
			try
			{
				// The tree is filled and the handler attached before the first content node is
				// picked, so that first selection opens its document too.
				DocTree.AddRange(tree);
				PropertyChanged += TemplatePageModel_PropertyChanged;
				SelectedNode = FindFirstContentNode(DocTree);
				// If any earlier step throws, the catch logs and shows the error and these
				// commands stay null.
				InsertNodeCommand = new RelayCommand(InsertNodeHandler);
				InsertChildNodeCommand = new RelayCommand(InsertChildNodeHandler);
				ReNameNodeCommand = new RelayCommand(ReNameNodeHandler);
				DeleteNodeCommand = new RelayCommand(DeleteNodeHandler);
				MoveUpCommand = new RelayCommand(MoveUpHandler);
				MoveDownCommand = new RelayCommand(MoveDownHandler);
			}
			catch (Exception ex)
			{
				ServiceManager.LogAndShow(ex, "");
			}
		}

		/// <summary>
		/// 查询第一个显示中的节点
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		private G7节点 FindFirstContentNode(ObservableCollection<G7节点> list)
		{
			// Leaf nodes may have a null child list, which ends that branch.
			if (list == null) return null;
			foreach (var node in list)
			{
				// The search is depth-first and pre-order. A parent that is visible content wins
				// over its children, and an invisible or non-content parent still has its children
				// searched.
				if (node.IsContent && node.IsVisible) return node;
				var rst = FindFirstContentNode(node.下级节点);
				if (rst != null) return rst;
			}
			return null;
		}

		private void TemplatePageModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			try
			{
				// A null selection leaves the current Document in place.
				if (e.PropertyName == "SelectedNode" && SelectedNode != null)
				{
					// Only the new node is flagged; the previous node's IsSelected is not reset
					// here.
					SelectedNode.IsSelected = true;
					OpenDocument(SelectedNode);
				}
			}
			catch (Exception ex)
			{
				ServiceManager.LogAndShow(ex,"");
			}
		}

		private void OpenDocument(G7节点 node)
		{
			try
			{
				// The type checks run in order, and a node matching none of the three types clears
				// Document.
				if (node is PDF节点)
				{
					Document = ServiceManager.CreatePage(new PM_章节文件_PDF(node as PDF节点));
					return;
				}
				if (node is HTML节点)
				{
					Document = ServiceManager.CreatePage(new PM_章节文件_HTML(node as HTML节点));
					return;
				}
				if (node is 清单节点)
				{
					Document = ServiceManager.CreatePage(new PM_章节文件_清单(node as 清单节点));
					return;
				}
				Document = null;
			}
			catch (Exception ex)
			{
				ServiceManager.LogAndShow("打开失败",ex);
			}
		}

		private void DeleteNodeHandler(object sender)
		{
			try
			{
				if (SelectedNode == null) throw new Exception("未选中任何节点！");
				if (!SelectedNode.Delete) throw new Exception("此节点不允许删除");

				// Cancelling the question leaves the tree and the document unchanged.
				if (!GMessageHelper.Question("您确定要删除选中节点及其子节点吗？")) return;

				//页面关闭资源回收
				Document = null;
				// Document is cleared first, so the page bound to the removed node is gone before
				// the node leaves the tree; SelectedNode is not reset.
				DocTree.RemoveNode(SelectedNode);
			}
			catch (Exception ex)
			{
				ServiceManager.LogAndShow("删除失败",ex);
			}
		}

		private void ReNameNodeHandler(object sender)
		{
			try
			{
				if (SelectedNode == null) throw new Exception("未选中任何节点！");
				if (!SelectedNode.ReName) throw new Exception("此节点不允许重命名");

				// The dialog opens prefilled with the current name, and the name changes only when
				// the user confirms with OK.
				var frm = new frmReName(SelectedNode.节点名称);
				if (!GMessageHelper.ShowDialogWithBg(frm)) return;
				SelectedNode.节点名称 = frm.NewName;
			}
			catch (Exception ex)
			{
				ServiceManager.LogAndShow("重命名失败",ex);
			}
		}

		private void InsertNodeHandler(object sender)
		{
			try
			{
				if (SelectedNode == null) throw new Exception("未选中任何节点！");
				if (!SelectedNode.Insert) throw new Exception("此节点不允许新增节点");

				var frm = new frmReName("");
				if (!GMessageHelper.ShowDialogWithBg(frm)) return;
				// Inserted nodes are PDF nodes with every permission flag true, so they can later
				// be renamed, moved, deleted or given children.
				DocTree.InsertNode(SelectedNode, new PDF节点() { 节点名称 = frm.NewName, Insert = true, InsertChild = true, ReName = true, Delete = true, Move = true });
			}
			catch (Exception ex)
			{
				ServiceManager.LogAndShow("新增失败",ex);
			}
		}

		private void InsertChildNodeHandler(object sender)
		{
			try
			{
				if (SelectedNode == null) throw new Exception("未选中任何节点！");
				if (!SelectedNode.InsertChild) throw new Exception("此节点不允许新增子节点");

				var frm = new frmReName("");
				if (!GMessageHelper.ShowDialogWithBg(frm)) return;
				// The same dialog, starting empty, supplies the child's name; cancelling inserts
				// nothing.
				DocTree.InsertChildNode(SelectedNode, new PDF节点() { 节点名称 = frm.NewName, Insert = true, InsertChild = true, ReName = true, Delete = true, Move = true });
			}
			catch (Exception ex)
			{
				ServiceManager.LogAndShow("新增失败",ex);
			}
		}

		private void MoveUpHandler(object sender)
		{
			try
			{
				if (SelectedNode == null) throw new Exception("未选中任何节点！");
				if (!SelectedNode.Move) throw new Exception("此节点不允许移动");
				// The selection and permission checks match the other handlers; the move itself is
				// left to MoveUp on the tree.
				DocTree.MoveUp(SelectedNode);
			}
			catch (Exception ex)
			{
				ServiceManager.LogAndShow("移动失败",ex);
			}
		}

		private void MoveDownHandler(object sender)
		{
			try
			{
				if (SelectedNode == null) throw new Exception("未选中任何节点！");
				if (!SelectedNode.Move) throw new Exception("此节点不允许移动");
				DocTree.MoveDown(SelectedNode);
			}
			catch (Exception ex)
			{
				ServiceManager.LogAndShow("移动失败",ex);
			}
		}

		#endregion

		public override int SumErrorCount()
		{
			var sum = 0;
			// Only the top-level nodes are iterated; each node's own SumErrorCount supplies its
			// part of the total.
			foreach (var item in DocTree)
			{
				sum += item.SumErrorCount();
			}
			return sum;
		}
	}
}

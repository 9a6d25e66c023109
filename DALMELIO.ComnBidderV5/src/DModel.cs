/*
 * Collects one bid's data in a single change-notifying model: the tender, bid and bidder details
 * as objects, plus observable collections for price items, both envelopes' opening records and
 * file nodes, and bill files. The constructor resets 是否已生成 whenever the model raises a property
 * change. 签章文件 is rebuilt from the file collections on every read.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 数据模型对象
    /// </summary>
    public class DModel : DataModel<DModel>
    {
        /// <summary>
        /// 招标信息
        /// </summary>
        public G7招标信息 招标信息 { get; set; } = new G7招标信息();

        /// <summary>
        /// 投标信息
        /// </summary>
        public G7投标信息 投标信息 { get; set; } = new G7投标信息();

        /// <summary>
        /// 投标单位信息
        /// </summary>
        public G7投标单位信息 投标单位信息 { get; set; } = new G7投标单位信息();

        /// <summary>
        /// 投标报价列表
        /// </summary>
        public ObservableCollection<G7投标报价> 投标报价列表 { get; set; } = new ObservableCollection<G7投标报价>();

        /// <summary>
        /// 一信封开标信息列表
        /// </summary>
        public ObservableCollection<G7开标信息> 一信封开标信息列表 { get; set; } = new ObservableCollection<G7开标信息>();

        /// <summary>
        /// 二信封开标信息列表
        /// </summary>
        public ObservableCollection<G7开标信息> 二信封开标信息列表 { get; set; } = new ObservableCollection<G7开标信息>();

        /// <summary>
        /// 一信封投标文件
        /// </summary>
        public ObservableCollection<G7节点> 一信封投标文件 { get; set; } = new ObservableCollection<G7节点>();

        /// <summary>
        /// 二信封投标文件
        /// </summary>
        public ObservableCollection<G7节点> 二信封投标文件 { get; set; } = new ObservableCollection<G7节点>();

        /// <summary>
        /// 投标清单
        /// </summary>
        public ObservableCollection<清单文件> 投标清单 { get; set; } = new ObservableCollection<清单文件>();

        public DModel()
        {
            // Any PropertyChanged raised by the model resets 是否已生成. Adding or removing collection
            // items raises events on the collection itself, not on the model, so this handler does
            // not see those edits.
            PropertyChanged += (sender, e) =>
            {
                // 文件更改了，所以要求重新生成
                是否已生成 = false;
            };
        }

        /// <summary>
        /// 签章文件
        /// </summary>
        public ObservableCollection<G7节点> 签章文件 {
            get {
                // Builds a new collection on every read. It takes first-envelope nodes, then
                // second-envelope nodes, then bill files, and keeps those marked visible whose
                // output file exists on disk at that moment. Edits to the returned collection
                // never reach the model.
                return new ObservableCollection<G7节点>(
                    一信封投标文件.Concat(二信封投标文件).Concat(投标清单).Where(p => p.IsVisible && File.Exists(p.OutputFilePath()))
                );
            }
        }
    }
}

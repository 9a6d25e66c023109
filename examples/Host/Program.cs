// The start: does the host's part for one action and prints what came out. The region's plug-ins come from the
// framework stand-in (Region.json). Actions:
//   encrypt <source> <dest>   seal a bid file as the module's issuing does: Init(生成标书), Sign, SignAndEncrypt, Close
//   decrypt <source> <dest>   open a sealed bid file: Init, DecryptAndVerifySign, Close
//   sign <file>               sign a file: Init, Sign, Close
//   verify <file>             check a file against its CaInfo.xml: VerifySign
//   seal <pdf>                choose the seal plug-in, seal the PDF in its window; on closing: save, count the seals
//   tender <file> <workdir>   a new bid: the region's module accepts the tender file, a solution is made in workdir,
//                             the module makes its model and imports the tender, the solution is saved
//   view <file>               the region's viewer accepts a tender or bid file and opens it; prints its documents
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DALMELIO.Framework;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        try
        {
            switch (args.FirstOrDefault())
            {
                case "encrypt": return Ca(OpSort.生成标书, s => { s.Sign(args[1]); s.SignAndEncrypt(args[1], args[2]); }, args[2]);
                case "decrypt": return Ca(OpSort.解密, s => s.DecryptAndVerifySign(args[1], args[2]), args[2]);
                case "sign": return Ca(OpSort.签名, s => s.Sign(args[1]), args[1]);
                case "seal": return Seal(args[1]);
                case "tender": return Tender(args[1], args[2]);
                case "view": return View(args[1]);
                case "verify":
                    GIssuance.SecurityService<ISecurityAutoXml>().VerifySign(args[1]);
                    Console.WriteLine("verified: " + args[1]);
                    return 0;
            }
            Console.Error.WriteLine("usage: Host encrypt <source> <dest> | decrypt <source> <dest> | sign <file> | verify <file> | seal <pdf> | tender <file> <workdir> | view <file>");
            return 2;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("failed: " + ex.Message);
            return 1;
        }
    }

    /// <summary>A CA session as the host runs one: Init, the action, Close (false after a failure).</summary>
    static int Ca(OpSort sort, Action<ISecurityAutoXml> action, string file)
    {
        var security = GIssuance.SecurityService<ISecurityAutoXml>();
        if (!security.Init(sort)) return 1;
        try
        {
            action(security);
            security.Close(true);
        }
        catch
        {
            security.Close(false);
            throw;
        }
        Report(file);
        return 0;
    }

    /// <summary>The host's seal window: the region's seal plug-in embedded in a window with the PDF open for sealing.</summary>
    static int Seal(string pdf)
    {
        if (!GSignature.SelectSignature()) return 1;
        var form = new Form { Text = "签章 - " + Path.GetFileName(pdf), Width = 1000, Height = 760 };
        form.Shown += (s, e) =>
        {
            GSignature.Service.BindWindow((long)form.Handle, form.ClientSize.Width, form.ClientSize.Height);
            GSignature.Service.Open(pdf, true, true);
        };
        form.FormClosing += (s, e) =>
        {
            GSignature.SaveAllDocument();
            GSignature.CloseAllDocument();
            Console.WriteLine("{0}: {1} seal(s)", pdf, GSignature.GetSealCount(pdf));
        };
        Application.Run(form);
        return 0;
    }

    /// <summary>The host's part for a new bid, then what reached the module's model.</summary>
    static int Tender(string file, string workDir)
    {
        var module = GModulesManager.CreateModule<GTBSolutionBase>();
        if (!module.AcceptAndVerifyZBFileForComn(file))
        {
            Console.Error.WriteLine("refused: {0} (the reason is in logs/host.log)", file);
            return 1;
        }
        Console.WriteLine("accepted: {0} by {1} {2}", file, module.GetType().Name, module.Version);
        ServiceManager.SlnService.CreateSln(workDir, Path.GetFileNameWithoutExtension(file));
        module.CreateModel();
        module.SyncZBData(file);
        ServiceManager.SlnService.SaveSln();
        var model = DALMELIO.ComnBidderV5.DModel.Current;
        var info = model.招标信息;
        Console.WriteLine("项目: {0} ({1}), {2}, {3}/{4}", info.项目名称, info.项目编号, info.标段名称, info.地区, info.专业);
        Console.WriteLine("招标文件: {0}", Path.Combine(workDir, info.招标文件.路径));
        Console.WriteLine("报价: {0}", string.Join("; ", model.投标报价列表.Select(p => $"{p.报价序号} {p.报价名称} {p.报价方式}")));
        Console.WriteLine("开标一览表: {0}", string.Join("; ", model.一信封开标信息列表.Concat(model.二信封开标信息列表).Select(p => $"{p.信息名称} ({p.信息类型})")));
        Console.WriteLine("投标文件:");
        PrintTree(model.一信封投标文件.Concat(model.二信封投标文件).Concat(model.投标清单), "  ");
        Console.WriteLine("solution: {0}", ServiceManager.SlnService.CurrentSln.SlnFile);
        return 0;
    }

    /// <summary>The host's part for the viewer, then the documents it opened.</summary>
    static int View(string file)
    {
        var viewer = GModulesManager.CreateModule<GEBViewerBase>();
        if (!viewer.AcceptFileForComn(file))
        {
            Console.Error.WriteLine("refused: {0} (the reason is in logs/host.log)", file);
            return 1;
        }
        viewer.CreateModel();
        var page = (NavTreeMainPageModel)viewer.AcceptAndOpen(file);
        foreach (var menu in page.Menus)
            Console.WriteLine("{0}: {1}", menu.Header, (menu.PageModel as LookDocumentPageModel)?.File);
        return 0;
    }

    static void PrintTree(System.Collections.Generic.IEnumerable<DALMELIO.ComnBidderV5.G7节点> nodes, string indent)
    {
        foreach (var node in nodes)
        {
            Console.WriteLine("{0}{1} {2} [{3}]", indent, node.节点序号, node.节点名称, node.GetType().Name);
            PrintTree(node.下级节点, indent + "  ");
        }
    }

    static void Report(string file)
    {
        string caxml = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), Path.GetFileNameWithoutExtension(file) + "CaInfo.xml");
        Console.WriteLine("{0}: {1} bytes, MD5 {2}", file, new FileInfo(file).Length, SecurityHelper.MD5FileHash(file));
        if (!File.Exists(caxml)) return;
        var info = new ExCAInfoXmlModel(caxml);
        Console.WriteLine("{0}: signed by {1}; envelopes for {2}", caxml, string.Join(", ", info.数字签名.Select(s => s.签名证书厂家)),
            string.Join(", ", info.加密信封.SelectMany(e => e.信封项).Select(i => i.加密证书厂家)));
    }
}

/*
 * Hosts a PDF viewer control in a borderless Windows Forms window and adds seal-stamping tools to
 * it through a digital-signature COM add-in held in m_Sig. The constructor builds the controls and
 * passes the authorization code and server setting, read from an ini file beside the assembly, to
 * the two helper controls. InitArgs then fetches the add-in, hides viewer chrome, disables file
 * and markup tools and subscribes to the viewer's events. Callers use OpenFile, page navigation,
 * Save, CloseFile and GetSealCount. Custom toolbar clicks route through
 * axSPApplication1_OnToolsClick to a stamping handler, and each added or deleted signature
 * triggers Save to the last opened path.
 */
using System;
using System.IO;
using System.Reflection;
using AxiStylePDF;
using DALMELIO.Framework;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using AxiWebAssistLib;
using static DALMELIO.Framework.ServiceManager;
using AxRS_CertSafeLib;

namespace DALMELIO.Signature.MidaDor
{
    /// <summary>
    /// One instance owns one add-in handle in m_Sig and one path in _CurrentFile, and the public
    /// methods all work on that shared state, so only one document is tracked at a time.
    /// Construction throws when the add-in cannot be obtained, so a created instance has a non-null
    /// m_Sig.
    /// </summary>
    public class SignBrowser : Form
    {
        /// <summary>
        /// The path is the executing assembly's own path with its extension swapped, for example
        /// C:\App\Sign.dll becomes C:\App\Sign.ini. It must stay declared above authCode and
        /// rsigncloud, because static initializers run in textual order and both of them read it.
        /// </summary>
        static string Ini = Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, "ini");
        /// <summary>
        /// Both settings are public static, so every SignBrowser shares them. They are read once,
        /// on first use of the type, so later edits to the ini file take effect only in a new
        /// process. The third argument to IniHelper.Get is the default.
        /// </summary>
        public static string authCode = IniHelper.Get(Ini, "AuthCode", "YOUR_AUTH_CODE");
        /// <summary>
        /// Passed to axRS_CertSafe1 under the parameter name "rsigncloud" in the constructor; the
        /// string is not checked here.
        /// </summary>
        public static string rsigncloud = IniHelper.Get(Ini, "Rsigncloud", "http://mobile.rsigncloud.com:7600/rqyAppSer/post.json");

        //无需采纳iWebPDF控件的数字签章接口，另辟蹊径，文件是采用IStylePDF控件提供的加载方式，采用IWEBOCX的获取签章文件信息与校验服务接口
        DigitalSignatureAddinLib.ISPDigitalSignature m_Sig = null;
        /// <summary>
        /// Any failure during construction surfaces as one Exception whose text is a fixed prefix
        /// plus the original message. This covers a control that fails to load, a missing
        /// msvcr120.dll and InitArgs finding no add-in.
        /// </summary>
        public SignBrowser()
        {
            try
            {
                // Order matters: InitializeComponent creates the ActiveX controls that the next
                // calls configure, and InitArgs needs axSPApplication1 to exist.
                InitializeComponent();
                //IWEBOCX全局设置
                //设置云授权码
                axiWebAssist1.SetParamByName("AUTHORIZECODE", authCode);
                //设置PDF签章服务web地址
                axRS_CertSafe1.RS_ConfigParameters("authCode", authCode);
                // The same authCode goes to two controls: axiWebAssist1 receives it as
                // AUTHORIZECODE, and axRS_CertSafe1 receives it as authCode alongside rsigncloud.
                axRS_CertSafe1.RS_ConfigParameters("rsigncloud", rsigncloud);
                // At this point IsCA still holds its initializer value true, so the tool set that
                // InitArgs registers is tool 10, not tools 11 and 12.
                InitArgs();
                //解决由第三方组件引起的CPU异常问题
                _fpreset();
                // _fpreset reinitializes the C runtime floating-point state, and ResetFPCR then
                // writes a fixed control word. Both run after every control and the add-in have
                // loaded, and both go through msvcr120.dll.
                ResetFPCR();
            }
            catch (Exception ee)
            {
                // Only ee.Message is copied into the new exception, so callers see the text but
                // not the original exception type or stack.
                throw new Exception("瑞术CA签章组件加载失败：" + ee.Message);
            }
        }

        #region IWebPDF环境配置
        /// <summary>
        /// 重新初始化浮点运算环境。
        /// </summary>
        /// <returns></returns>
        [DllImport("msvcr120.dll", EntryPoint = "_fpreset", CallingConvention = CallingConvention.Cdecl)]
        public static extern int _fpreset();

        /// <summary>
        /// 获取和设置想浮点运算操作，会影响如何处理浮点运算泯灭和异常
        /// </summary> 
        /// <param name="n"></param> 
        /// <param name="mask"></param> 
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("msvcr120.dll", EntryPoint = "_controlfp", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int _controlfp(int n, int mask);
        /// <summary>
        /// Calls _controlfp with a fixed value and mask to set the floating-point control word of
        /// the calling thread, here the thread running the constructor. The returned word is
        /// discarded.
        /// </summary>
        internal void ResetFPCR()
        {
            _controlfp(0x0009001F, 0xFFFFF);
        }
        /// <summary>
        /// 签章类型 true = CA签章
        /// </summary>
        public bool IsCA = true;
        /// <summary>
        /// 初始化签章策略
        /// </summary>
        private void EnableUserTools(bool value)
        {
            // IsCA is read on every call, so setting it before OpenFile changes which tools that
            // call registers. The constructor's call always takes this branch. The ids passed to
            // AppendToolsEx are the same numbers, 10, 11 and 12, that
            // axSPApplication1_OnToolsClick switches on.
            if (IsCA)
            {
                //CA签章选项
                string sealBase64 = "iVBORw0KGgoAAAANSUhEUgAAABgAAAAYCAYAAADgdz34AAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAyZpVFh0WE1MOmNvbS5hZG9iZS54bXAAAAAAADw/eHBhY2tldCBiZWdpbj0i77u/IiBpZD0iVzVNME1wQ2VoaUh6cmVTek5UY3prYzlkIj8+IDx4OnhtcG1ldGEgeG1sbnM6eD0iYWRvYmU6bnM6bWV0YS8iIHg6eG1wdGs9IkFkb2JlIFhNUCBDb3JlIDUuNi1jMTM4IDc5LjE1OTgyNCwgMjAxNi8wOS8xNC0wMTowOTowMSAgICAgICAgIj4gPHJkZjpSREYgeG1sbnM6cmRmPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5LzAyLzIyLXJkZi1zeW50YXgtbnMjIj4gPHJkZjpEZXNjcmlwdGlvbiByZGY6YWJvdXQ9IiIgeG1sbnM6eG1wTU09Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9tbS8iIHhtbG5zOnN0UmVmPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvc1R5cGUvUmVzb3VyY2VSZWYjIiB4bWxuczp4bXA9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC8iIHhtcE1NOkRvY3VtZW50SUQ9InhtcC5kaWQ6NjJEMUM1QzNEMDczMTFFOTlDMzlGNTI3Mzg4QTYzRjgiIHhtcE1NOkluc3RhbmNlSUQ9InhtcC5paWQ6NjJEMUM1QzJEMDczMTFFOTlDMzlGNTI3Mzg4QTYzRjgiIHhtcDpDcmVhdG9yVG9vbD0iQWRvYmUgUGhvdG9zaG9wIENDIDIwMTcgKFdpbmRvd3MpIj4gPHhtcE1NOkRlcml2ZWRGcm9tIHN0UmVmOmluc3RhbmNlSUQ9InhtcC5paWQ6RUVDQ0JGNTRCMUQ5MTFFOTg5RTM5RDMzMjlFOTY0MjIiIHN0UmVmOmRvY3VtZW50SUQ9InhtcC5kaWQ6RUVDQ0JGNTVCMUQ5MTFFOTg5RTM5RDMzMjlFOTY0MjIiLz4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz41Mn6ZAAAF8klEQVR42rRVWWxUZRg9d5t9OkvplM600GUKFOwCBVt2DUbAgCj6wIMat2jE5UF51QfRxKgPxuiTEfUNE5UAJjYqBYSylKVD25luTGc6TDudzrRzZ70zd/WfEk0kEHzQL7m5y3//79zvnPN9l9I0EeHgdBc/t7BXLAob86D0Dh0TtzBav91ZPb6keflJULQMEvmCBkZTwbA0oKOgiSqg0VBlBVcHrmN0NIhtW7ZiRYsHQh6LwU5GEnsnRiMnYqoRMaoCHEPh1kyJHNn9XuMYttzw36p1VBxvXNPyhW1p1RhFMZBK+NfBKpnM+67V9ZjOO7GvzoL+KQXjtIhEpRFjOeBKIVbXlgm9sXH22hstLuPRmgdWHXa5qwPlzSUNoO4DQIuahmWMilQsjq8uZZEUJJRkGXNHP4Lov4iYoKG/sg2n6rfjTI47MHD2on+g7/on5eR6A6FKu08FtF4fKclqxzbjLF66RmMka8LKOj0U1xro50chjpyAVFWD1HNvoa9hEwRhGp7QtUN8cm5n28buA5Uue0DM09C0uyPRHKUbymkMbIyCr9fNosnJwT8lwrVjL1g5D5NSAE1piB/7CjWMhkmrB5MbdiHMVrSeO9k7OBOO7tWZKTAMc1cQOpvKT6Tmk7A0roJOKuBIWwjd9SwmImnYOx+FY+1OYhQNo998iPlAP1pbyS6DDvH1m8CvbGYu/X7pxMjQzedMRsMiyJ1BhUOx6qlwKNrZ1cYmU3mkR8cwq3L4OLUKMc6OFid5ae4m5MwE0kM3oEMG214+BFutE0YzcevQBKyBCXA27vlEgv9u8+at8K5Y+rdNaZfLEQeMxyOhEDzVNrhaO2Aq5fCO3oeHzXGkhRyc9V607t+NzieeQWFmDqXsAiptgI0FLGubES8VEA8vfJtO5579y1Vl8PJBFUnz+AZGV0tqxt/d1Q5RVDCfKsB/+RppoBJml7cjavZAx0pwLTXC5QCKczKE5DREPgUEIygkk3B7alFbVwWD0fx4dbX9pCKztymaiWZAk+a64Rv8/IG25jdNZg6KWES6oOLKhWEwBR7GFV6kFBZ6yDDpWegUCZwgwKAoYA0cihQNmQhc1mF4cHKQ57PtOh2LsubU2dOXYTKZEL01A0lWfLse29qeSqXIIgVBknDhXABqKolHdm6AQiuQ8goEWcVCRoRYFMFns+DTOcK5AIvZDJ1e16tp6g5FUcGyDKhfe/oWkUwmI8bHJivtDkto05Z11tQCKV/RMM/nyUkDx1G4cnkEQkFAsVSEStZY8pUssXftsiXweuuRJNSR5utp72jeLZcUGEhOatAXRrkdWZaUBBUj/pvtBqPet7LFjTSfgUIGGac3oOeX8+Rag9OpB10W16KHKAmQyGCyWC3kA1icPXsedqubf+ftt19zLjEeLWvAfHD4Q1RUmGE2G+B02NDU3BCfjt7yzcXnD1S5bFBJdbHZBAp5ES++sg9ut50AL2B8fBiZdAY2mx2ypGBhPoVjP/0IvZ41pHnhabEoUcvqPWeoe7X4H6cHXkwk4197vcuQ4nlSWQRPPrUDS2uq8NtvvXj1lZfR5G3EwYOvIxabAU0zsFqtpCIJLEeD0oxkveV7SlPvAKAWGYOmAOfPDx+MToe/bGiogUzoyWRyWLuuBZIilF1HRgiLklha3GAmAhNxy6RgbCyAy/0XkEiWCJByBwAZkKoIFAqEZzvQd+76C5Gp2JG2Di9CwXgyHI7qNnQ3VkiyAId9Sdl5mAwG4Q8EcOb0aQSDE5iaii6m8ni89wCQAJ5X4KgkNiP3x3449ZDPN1hrtVb8uGZ1u01Bus9soRqnIkF8+uln8A8H/pGioWElHtzQfWnPnn3n2HvNcYpQpci3ry1W8xlVVaCQB41NdQLL1XYGRgJXe3p+b7qdnMPmTduFru6un7dv3dnbsW7NxVwue8PusIK93y9PJRop5Y4lNqZpGtlsDssbqvhkIrm+ztPa+967HYGWVZ1H3O7lQ94V7kQlSbrApxEOT6K6WI17uui/Chr/c/zvAH8KMACMeNaq9T6TUQAAAABJRU5ErkJggg==";
                // Registers custom tool "10" with an embedded icon string. The enable call that
                // follows lets the value passed by InitArgs (false) or by OpenFile (sign) decide
                // whether the button can be used.
                m_Sig.AppendToolsEx("10", "介质盖章", sealBase64);
                m_Sig.EnableUserTools("10", value);
            }
            else
            {
                //扫码签章选项
                string qrsign = "iVBORw0KGgoAAAANSUhEUgAAABgAAAAYCAYAAADgdz34AAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAyZpVFh0WE1MOmNvbS5hZG9iZS54bXAAAAAAADw/eHBhY2tldCBiZWdpbj0i77u/IiBpZD0iVzVNME1wQ2VoaUh6cmVTek5UY3prYzlkIj8+IDx4OnhtcG1ldGEgeG1sbnM6eD0iYWRvYmU6bnM6bWV0YS8iIHg6eG1wdGs9IkFkb2JlIFhNUCBDb3JlIDUuNi1jMTM4IDc5LjE1OTgyNCwgMjAxNi8wOS8xNC0wMTowOTowMSAgICAgICAgIj4gPHJkZjpSREYgeG1sbnM6cmRmPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5LzAyLzIyLXJkZi1zeW50YXgtbnMjIj4gPHJkZjpEZXNjcmlwdGlvbiByZGY6YWJvdXQ9IiIgeG1sbnM6eG1wTU09Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9tbS8iIHhtbG5zOnN0UmVmPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvc1R5cGUvUmVzb3VyY2VSZWYjIiB4bWxuczp4bXA9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC8iIHhtcE1NOkRvY3VtZW50SUQ9InhtcC5kaWQ6OEI4MjJGQzNEMDcyMTFFOTgwRDJBQjg2N0IwRDZDODAiIHhtcE1NOkluc3RhbmNlSUQ9InhtcC5paWQ6OEI4MjJGQzJEMDcyMTFFOTgwRDJBQjg2N0IwRDZDODAiIHhtcDpDcmVhdG9yVG9vbD0iQWRvYmUgUGhvdG9zaG9wIENDIDIwMTcgKFdpbmRvd3MpIj4gPHhtcE1NOkRlcml2ZWRGcm9tIHN0UmVmOmluc3RhbmNlSUQ9InhtcC5paWQ6NjhGQTZGQ0RCMUQ4MTFFOUJGMDVBRjUzNDNGQjA0OEQiIHN0UmVmOmRvY3VtZW50SUQ9InhtcC5kaWQ6NjhGQTZGQ0VCMUQ4MTFFOUJGMDVBRjUzNDNGQjA0OEQiLz4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz5sO1dTAAAEAUlEQVR42pxWW0gcVxj+ZmZn9trsLatxo22kS5WAmDRg89antD4UFJEEZbcPfZCCKWL75ENBaCD1JWIr9EEIaalSFURBJVupqReoqNRE6ypJcVWKG6q4l+519jI958jKJt0trgcOzDnzz//9338dTlEUZNeNL34eFnj+g5f+WCKSSCk8x+Esi6kgomUmjVqrFgLhRLrf8039A/pOlSvIgbsdCMt45/IFvGXTIZnKnAlAEDik0gp+3/FDTmbMBkn4hFz/F+A4LAc0Im8a7LyJUpMaxa4vB//At1PPcaVU/3f2js8VSGUyMOpFvKFV4TzrklmNdEahLlPyAlCfJwnVcDx1LoCYnGY6kBO6vKbqtSLi0TAePvoBT589gySKECUJn929C5E89/X1IRaPI51Oo7qqCk6XExetF/OC8nkBJB6L87+ivb0dSVkGzbSpyUkMDQ1hfHwcIyMjyBDl6WQSnZ2dmJiYKMiqoLMPj47Q0NDAttfrhdPphNvtRjQaxejoKNbX16HT6SCnUvD7A8UD8DyPJLHQYrFAo9FAJkyy95FIBA6Hg51l4ipSOwUBCr6xWMyYnp7GxsYGDg8P0dXVBY4EkMago6MDu7u72N7exk/DwzCZTcUxCMbSuFX/EWZnZ7G8vIxgMIi2tjY0NjYyELvdjlAoBJ/Px9zV3NxcHANJxeGl7wCTJLDhcJi5anV1lVlM47GwsIDNzU00NTUxRo/dj4tjoBV5TM0/QW9vL+bm5mCz2dDT04OxsTFUVlaiv7+fyXk8HmxvbcH5sQv1H9YXF+Q0KbjW1lasra1hZ2eH+Z3GJBaLYWBggDGbmZlB7fXruHP7TvFZlCFtgwa4paWFZdLKygrLHlpc9OxyuVBXV4c4yaKSkpLiAGgPvXq1Gvv7++ju7obRaMTi4iKrYJqmb1ZU4Ov79/Hb0hJ8Bwf46t49xvbMAIFIErXvvod1wmBvb48pVavVqKmpQYoUliAIqL12DRlS4bTSrVbr2RjQD0TS2yXhpFtVlJez/UqGkayhS51HqUYSiI7/SVOVwDPro6QrnmcdhWTQouYKMTDrJQSjMpwPlvB2mZ5l0smkA0SVgIPjGI7+SaDCqoPZIJI+dDLxaKtIJDNYeXGMKzY9ckftazFQYDFI2PorhJU/j08t4cmTPyLjhsOCW7WlGJzfg4+AGUhbz850qrPMrIVaUpHxmckPQGXpbC0xanApp71Q65Lko6HPb8JRZkB1+QV8+t0qquwGNqBOa4cEIFd5vlZhOgFSmHB206GuJ2P0+9ldeAg795qPMKUuelUud3oWYjDBc8r7CrgE89fpKAUuW7R49MSLh794oSatxE7OMrH+tR8bieyIwuHH7MW/AgwA6kvATjmjk/AAAAAASUVORK5CYII=";
                string qrsign_changedByMobile = "iVBORw0KGgoAAAANSUhEUgAAABgAAAAYCAYAAADgdz34AAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAyZpVFh0WE1MOmNvbS5hZG9iZS54bXAAAAAAADw/eHBhY2tldCBiZWdpbj0i77u/IiBpZD0iVzVNME1wQ2VoaUh6cmVTek5UY3prYzlkIj8+IDx4OnhtcG1ldGEgeG1sbnM6eD0iYWRvYmU6bnM6bWV0YS8iIHg6eG1wdGs9IkFkb2JlIFhNUCBDb3JlIDUuNi1jMTM4IDc5LjE1OTgyNCwgMjAxNi8wOS8xNC0wMTowOTowMSAgICAgICAgIj4gPHJkZjpSREYgeG1sbnM6cmRmPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5LzAyLzIyLXJkZi1zeW50YXgtbnMjIj4gPHJkZjpEZXNjcmlwdGlvbiByZGY6YWJvdXQ9IiIgeG1sbnM6eG1wTU09Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9tbS8iIHhtbG5zOnN0UmVmPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvc1R5cGUvUmVzb3VyY2VSZWYjIiB4bWxuczp4bXA9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC8iIHhtcE1NOkRvY3VtZW50SUQ9InhtcC5kaWQ6RTcxMjBBNzBEMDcyMTFFOUIzQTZFNTkzMkQyOEExMzMiIHhtcE1NOkluc3RhbmNlSUQ9InhtcC5paWQ6RTcxMjBBNkZEMDcyMTFFOUIzQTZFNTkzMkQyOEExMzMiIHhtcDpDcmVhdG9yVG9vbD0iQWRvYmUgUGhvdG9zaG9wIENDIDIwMTcgKFdpbmRvd3MpIj4gPHhtcE1NOkRlcml2ZWRGcm9tIHN0UmVmOmluc3RhbmNlSUQ9InhtcC5paWQ6MURDNUM4QUVCMURCMTFFOTk5MEM4MjVCQkZCOTIyMEQiIHN0UmVmOmRvY3VtZW50SUQ9InhtcC5kaWQ6MURDNUM4QUZCMURCMTFFOTk5MEM4MjVCQkZCOTIyMEQiLz4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz5PqCfKAAAE8ElEQVR42rRVW2wUVRj+5rIzs8su7fa6S5WtVKASAtJEhMQ0gqjRkEaMMZjGKCHRqNFIFImhib6QGB7xjSBB8N1rEAyGFyIx0UAMcjGsrS290pZ22+7s7FyO35lZGrZye/FPTmbmn//8l+//zn+Unp4eQ1GUg1xdQogYAB/3LybXOPd9wv2HpWKilMCzLVfRteE0UEhB548vqd9Oo9f5nJKbFEXACzR4vgbw/S5SiCneWlXFF3x3VUUcK3k65lxzfp8MsN33/af5PMUFGmGSWViqj9pFM0Cg3tm9UGhrnYirXkdMDfbMuuaxpkQR67O9DBeLAjBzm46nNFVARp9x4lheN4rO1itYVT8ClI07eQcMF6fyq/FdfvUVKFhiagE+fOwn5GrlPisKEFnCtMs6rJiLl9efQ0fz31SVASdRxz8Jfni3jcFqt6494406VvbXgRXKro3HG3MNQzEUah2kihMMGgYIZaZsYtOyPDraL7BTKcBOfQYV3fyViqLdRiR8Ntyda86mu1f9pltW8Q/uM6EKm85/gKe9FwZwCE02NYMnlvYxUg3z1T5mYXvuySE1INZsqO7C4kIxmQmbqwVp2OYbcLTpqAJZCptq+Uy0yE2++pLULYQcst8WmbVIk/SIdC7t5/gs6dWMIwEQ916chyigwvNU6Fpo5FQFkKoYFSkdXm8RN34ehzNgh7rEyiTqNjUA9STDlBvZKlF/EChlvbpplSUWHDaDyqSO8aPXMPHtCPS0ASNjQJQDjH8zQt0osm/mkHyynv0rR0Ei8fR74yw5pmF4fx5jx8ew9INlSD/FjGvIc18gmCzj+tFB5HuuoG3fSiS3NEaVzJF4qgL9vgYCjQM/QNve5Uh2NQM36GDMieITtub97VCI0ODnfWhrjcMveDBzZDcrVO/qWFQW4Wn5lNltJgSDJVKzgqBG6KZdzHw1hDT7kFiRwNX3L2HyxHUgHZs/aBH8bIouaXerSAeWiqnvR6GyoYufayI0egQByw//axqmfhyFzcCaqcK+5iCzLB7CdxPhMM8yB5siXyWfRYWCdTHY56dx7UAv+rn6dv2J4u/TIZtCIQSkHx4kdI0vZODNemja2oDam32oBEiYmj8158Zx5OJ6uB5Li5EJcQ0+cR46NACfts3bMjBaLMyem44oq1R47EaZprtbsPLwo2h5K1ell8MuUFVl22LduXh6YDlKHNPvbDg5h1gC7iUbRrOJzLrFKDDztoNrImgm3WpaJzUE/TY8MspoZXNLAW6eI62zs7OfXweEwOa47r7y12T21Y6mwcdrjUlLTyZQQ0om19Vg/OsRFH65gfSWhqiBatQfecD84RLyH13k4SuF9iF0kYxJMI+wikFeGu96QpV9cAMFbqXzzMYPG/vQvnb07b2MqzvOo64rA5NwCeJfyhcxweCxrIXs262cAeLWgwaFV2Z4yRTKcfDSwA7O80fSEydhJ5+Zny0sD/UmxLiD4UP9mLs0C5PQCU/AGXVQszGN5tce4IxivoQprC6SC9E09XWkDAc7V59FrnGYB6s2XT1CuGGC44kOlux+WG4gDJXgpCYMNaq02rmUuCqpKa/I51svI5f9h7dsvaRp73/uYhlEHrAC0XOCqCq5SrfoqpyHVM+r8qJprxvDuhbeYs4iOctpKPbS4vJdT/fCtdAGYph+ditCCPyf8q8AAwA4qQtHG4/WhwAAAABJRU5ErkJggg==";
                // The scan branch registers two tools: 11 for stamping and 12 for switching seal
                // by phone, each with its own icon string.
                m_Sig.AppendToolsEx("11", "手机扫码盖章", qrsign);
                m_Sig.AppendToolsEx("12", "手机扫码换章", qrsign_changedByMobile);
                //不能操作介质章的按钮禁用
                m_Sig.EnableTools("介质盖章", 2);
                // Several custom ids go in one string separated by a semicolon, so both scan tools
                // follow value together.
                m_Sig.EnableUserTools("11;12", value);
            }
        }

        /// <summary>
        /// 签章插件初始化
        /// </summary>
        private void InitArgs()
        {
            // The add-in is looked up by its registered name and cast with as. An object of
            // another type therefore gives null instead of an InvalidCastException, and the check
            // below turns that into an exception.
            m_Sig = axSPApplication1.COMAddins["KingGrid.iWebPDF2015"].Object as DigitalSignatureAddinLib.SPDigitalSignature;
            if (m_Sig == null)
            {
                // This text reaches callers prefixed by the constructor's catch.
                throw new Exception("将无法使用！请确保已成功安装驱动程序");
            }
            //初始化CA签章环境
            axSPApplication1.Options.TabBarVisible = false;
            // The viewer shows one document at a time, with no tab bar, no history and no
            // navigation bar, matching the single _CurrentFile this class tracks. The add-in's own
            // menus, signature list and annotation panes are hidden as well.
            axSPApplication1.Options.DocumentsLayout = iStylePDF.SPDocumentLayout.spDocumentLayout_Single;
            axSPApplication1.Options.HistoryEnabled = false;
            axSPApplication1.Options.NavBarVisible = false;
            m_Sig.ShowMenus = false;
            m_Sig.ShowSigns = false;
            m_Sig.ShowPostil = false;
            // Registers the custom seal tools in a disabled state; OpenFile later enables them for
            // each document through its sign argument.
            EnableUserTools(false);
            //下述三个按钮要禁用，否则会导致文档关闭数据被情出等异常
            m_Sig.EnableTools("打开文档", 2);
            m_Sig.EnableTools("全部保存", 2);
            m_Sig.EnableTools("保存文档", 2);
            //另存为按钮
            m_Sig.EnableTools("另存为", 2);
            //关闭按钮禁用
            m_Sig.EnableTools("关闭文档", 2);
            //附注按钮禁用
            m_Sig.EnableTools("附注", 2);

            // Tools are addressed by caption text, so these strings must keep the add-in's exact
            // wording.
            m_Sig.EnableTools("打字机工具", 2); //打字机
            m_Sig.EnableTools("高亮文本工具", 2); //高亮文本
            m_Sig.EnableTools("删除线文本工具", 2); //删除线文本
            m_Sig.EnableTools("下划线文本工具", 2); //下划线文本
            m_Sig.EnableTools("箭头工具", 2); //箭头
            m_Sig.EnableTools("线条工具", 2); //线条
            m_Sig.EnableTools("矩形工具", 2); //矩形
            m_Sig.EnableTools("椭圆形工具", 2); //椭圆形
            m_Sig.EnableTools("插入图片戳记", 2); //插入图片戳记
            m_Sig.EnableTools("插入戳记模型", 2); //插入戳记模型
            m_Sig.EnableTools("全文批阅", 2); //全文批阅 
            m_Sig.EnableTools("批阅选项", 2); //批阅选项  

            //签章事件监控
            axSPApplication1.OnToolsClick += axSPApplication1_OnToolsClick;
            // Handlers are attached last, once m_Sig and the tool set exist, since every handler
            // calls into m_Sig.
            axSPApplication1.OnDelSignature += axSPApplication1_OnDelSignature;
            axSPApplication1.OnAddSignature += axSPApplication1_OnAddSignature;
        }
        #endregion


        #region Sign API
        /// <summary>
        /// Returns true when the viewer opened filePath and false after logging any exception. sign
        /// switches the custom seal tools on or off before the document opens, and bookmark sets
        /// ShowMarks. Example: OpenFile(path, true, false) with IsCA true enables tool 10, opens
        /// path and sets ShowMarks to false.
        /// </summary>
        public bool OpenFile(string filePath, bool sign, bool bookmark)
        {
            try
            {
                EnableUserTools(sign);
                // The returned document object is not kept; the other methods reach the open
                // document through m_Sig.
                iStylePDF.ISPDocument doc = this.axSPApplication1.Documents.Open(filePath);
                // _CurrentFile follows only a document that opened, so Save never writes the
                // document still open over a file that failed to open.
                _CurrentFile = filePath;
                m_Sig.ShowMarks = bookmark;
                return true;
            }
            catch (Exception ex)
            {
                LoggerFacade.Error("SignBrowser Open Exception:filePath= " + filePath, ex);
                return false;
            }
        }

        /// <summary>
        /// Sets the add-in's current page directly. There is no range check in this method, and it
        /// returns true whenever the assignment does not throw.
        /// </summary>
        public bool GoToPage(int page)
        {
            m_Sig.CurPage = page;
            return true;
        }

        public bool GoTo(object outline)
        {
            // outline must be an Outline. For null or any other type, as gives null, and reading
            // page then throws NullReferenceException, which this method does not catch.
            int page = (outline as Outline).page;
            m_Sig.CurPage = page;
            return true;
        }

        /// <summary>
        /// Returns true only when WebClose returns 0; any other code or an exception gives false.
        /// _CurrentFile keeps its value either way.
        /// </summary>
        public bool CloseFile()
        {
            bool ret = false;
            try
            {
                ret = (m_Sig.WebClose() == 0);
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Does nothing and reports success.
        /// </summary>
        public bool ReLoad()
        {
            return true;
        }

        /// <summary>
        /// 当前打开的文件
        /// </summary>
        public string _CurrentFile = string.Empty;
        /// <summary>
        /// With no document open (isOpen not 1), or on an exception, this returns false. Otherwise
        /// it returns true for any WebSaveLocalFile result other than 1: for example, 0 gives true
        /// and 1 gives false.
        /// </summary>
        public bool Save()
        {
            bool ret = false;
            try
            {
                if (m_Sig.isOpen == 1)
                {
                    // The target is _CurrentFile, which stays empty until the first successful
                    // OpenFile.
                    var result = m_Sig.WebSaveLocalFile(_CurrentFile);
                    return result != 1;
                }
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Empty body: calling Print has no effect.
        /// </summary>
        public void Print()
        {
        }

        /// <summary>
        /// 校验文件的签章数量
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public int GetSealCount(string file)
        {
            // Any exception gives 0, the same result as a document with no signatures.
            try
            {
                int ret = 0;
                // An open document takes precedence: file is ignored and the open document is
                // counted. Otherwise file is opened only for counting and closed again on the
                // normal path, so the add-in has no document open afterwards.
                if (m_Sig.isOpen == 1)
                {
                    ret = m_Sig.SignatureCount();
                }
                else
                {
                    m_Sig.WebOpenLocalFile(file);
                    ret = m_Sig.SignatureCount();
                    m_Sig.WebClose();
                }
                return ret;
            }
            catch
            {
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// Empty body: calling Quit has no effect.
        /// </summary>
        public void Quit() { }
        #region 签章事件监控
        /// <summary>
        /// 签章策略[CA:盖章]/[扫码:扫码盖章/扫码换章]
        /// </summary>
        private void axSPApplication1_OnToolsClick(object sender, AxiStylePDF._ISPApplicationEvents_OnToolsClickEvent e)
        {
            // nIndex is compared with the ids registered in EnableUserTools; any other index falls
            // to default and does nothing. The handlers are called with null sender and args, and
            // none of them reads those parameters.
            switch (e.nIndex)
            {
                case 10:
                    btnCA_Click(null, null);
                    break;
                case 11:
                    btnQRSign_Click(null, null);
                    break;
                case 12:
                    btnQRSignChanged_Click(null, null);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 增加或减少签章后自动保存文件
        /// </summary>
        private void axSPApplication1_OnAddSignature(object sender, AxiStylePDF._ISPApplicationEvents_OnAddSignatureEvent e)
        {
            // Runs after every added signature, so the stamped document is written to _CurrentFile
            // straight away. Save's result is ignored here.
            Save();
        }
        /// <summary>
        /// 增加或减少签章后自动保存文件
        /// </summary>
        private void axSPApplication1_OnDelSignature(object sender, AxiStylePDF._ISPApplicationEvents_OnDelSignatureEvent e)
        {
            // A removed signature is saved the same way, keeping the file on disk in step with the
            // signatures in the viewer.
            Save();
        }
        #endregion

        #region 用印
        private void btnCA_Click(object sender, EventArgs e)
        {
            try
            {
                // The hardware key must be present, the reverse of both scan handlers. Without it,
                // the user gets an error box and no add-in state is touched.
                if (!m_Sig.HasHardKey())
                {
                    MessageBox.Show("未检测到介质CA锁，请插入！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // The steps are logout, clear fields, set SignByCalibrary, then open the
                    // dialog. Here SignByCalibrary is "1", while both scan handlers pass "0".
                    m_Sig.KGLogoutByiWebAuth();
                    m_Sig.ClearFieldByName();
                    m_Sig.SetSignatureParam("SignByCalibrary", "1", "");
                    // All three handlers pass 1 to ShowSignDlg.
                    m_Sig.ShowSignDlg(1);
                }
            }
            catch (Exception ee)
            {
                // Exceptions are logged and shown rather than rethrown, since this runs from a
                // viewer event with no caller to receive them.
                LoggerFacade.Error("SignBrowser CA锁签章异常", ee);
                MessageBox.Show(ee.Message, "CA锁签章异常");
            }
        }

        private void btnQRSign_Click(object sender, EventArgs e)
        {
            try
            {
                // Scan stamping refuses to run while a hardware key is present, so the key has to
                // be removed first.
                if (m_Sig.HasHardKey())
                {
                    MessageBox.Show("请先拔出介质CA锁，再执行扫码盖章！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    m_Sig.ClearFieldByName();
                    // This handler skips KGLogoutByiWebAuth; that call is the only difference from
                    // btnQRSignChanged_Click.
                    m_Sig.SetSignatureParam("SignByCalibrary", "0", "");
                    //启用手机App扫码用印
                    m_Sig.SetFieldByName("ruizhengtong", "true");
                    // These two named fields are set after ClearFieldByName, so each click starts
                    // from a cleared field set plus these two values.
                    m_Sig.SetFieldByName("title", "电子签章系统");
                    m_Sig.ShowSignDlg(1);
                }
            }
            catch (Exception ee)
            {
                LoggerFacade.Error("SignBrowser 手机签章异常", ee);
                MessageBox.Show(ee.Message, "手机签章异常");
            }
        }

        /// <summary>
        /// 手机换章
        /// </summary>
        private void btnQRSignChanged_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_Sig.HasHardKey())
                {
                    MessageBox.Show("请先拔出介质CA锁，再执行扫码换章！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    // Logging out first is what sets switching apart from plain scan stamping; the
                    // remaining steps match btnQRSign_Click.
                    m_Sig.KGLogoutByiWebAuth();
                    m_Sig.ClearFieldByName();
                    m_Sig.SetSignatureParam("SignByCalibrary", "0", "");
                    //启用手机App扫码用印
                    m_Sig.SetFieldByName("ruizhengtong", "true");
                    m_Sig.SetFieldByName("title", "电子签章系统");
                    m_Sig.ShowSignDlg(1);
                }
            }
            catch (Exception ee)
            {
                LoggerFacade.Error("SignBrowser 手机换章异常", ee);
                MessageBox.Show(ee.Message, "手机换章异常");
            }
        }
        #endregion

        #region 控件自动生成
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// panel1 is set invisible in InitializeComponent and holds axRS_CertSafe1 and
        /// axiWebAssist1, so those controls are hosted and configurable but not displayed.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private AxRS_CertSafeLib.AxRS_CertSafe axRS_CertSafe1;
        private AxiWebAssistLib.AxiWebAssist axiWebAssist1;
        /// <summary>
        /// Docked Fill; because panel1 is invisible it takes no docking space, so the viewer covers
        /// the whole client area.
        /// </summary>
        private AxiStylePDF.AxSPApplication axSPApplication1;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when non-null. The ActiveX controls are children of the
            // form and are disposed through base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignBrowser));
            this.panel1 = new System.Windows.Forms.Panel();
            this.axRS_CertSafe1 = new AxRS_CertSafeLib.AxRS_CertSafe();
            this.axiWebAssist1 = new AxiWebAssistLib.AxiWebAssist();
            this.axSPApplication1 = new AxiStylePDF.AxSPApplication();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axRS_CertSafe1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axiWebAssist1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axSPApplication1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.axRS_CertSafe1);
            this.panel1.Controls.Add(this.axiWebAssist1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1183, 32);
            this.panel1.TabIndex = 2;
            this.panel1.Visible = false;
            // 
            // axRS_CertSafe1
            // 
            this.axRS_CertSafe1.Enabled = true;
            this.axRS_CertSafe1.Location = new System.Drawing.Point(567, 4);
            this.axRS_CertSafe1.Margin = new System.Windows.Forms.Padding(4);
            this.axRS_CertSafe1.Name = "axRS_CertSafe1";
            this.axRS_CertSafe1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axRS_CertSafe1.OcxState")));
            this.axRS_CertSafe1.Size = new System.Drawing.Size(35, 24);
            this.axRS_CertSafe1.TabIndex = 1;
            // 
            // axiWebAssist1
            // 
            this.axiWebAssist1.Enabled = true;
            this.axiWebAssist1.Location = new System.Drawing.Point(457, 3);
            this.axiWebAssist1.Margin = new System.Windows.Forms.Padding(4);
            this.axiWebAssist1.Name = "axiWebAssist1";
            this.axiWebAssist1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axiWebAssist1.OcxState")));
            this.axiWebAssist1.Size = new System.Drawing.Size(33, 25);
            this.axiWebAssist1.TabIndex = 0;
            // 
            // axSPApplication1
            // 
            this.axSPApplication1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axSPApplication1.Enabled = true;
            this.axSPApplication1.Location = new System.Drawing.Point(0, 32);
            this.axSPApplication1.Margin = new System.Windows.Forms.Padding(4);
            this.axSPApplication1.Name = "axSPApplication1";
            this.axSPApplication1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axSPApplication1.OcxState")));
            this.axSPApplication1.Size = new System.Drawing.Size(1183, 543);
            this.axSPApplication1.TabIndex = 3;
            // 
            // SignBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1183, 575);
            this.Controls.Add(this.axSPApplication1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SignBrowser";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Form1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axRS_CertSafe1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axiWebAssist1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axSPApplication1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}

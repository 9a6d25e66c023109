using DALMELIO.Security.DRAVETIA;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

// 有关程序集的常规信息通过下列属性集
// 控制。更改这些属性值可修改
// 与程序集关联的信息。
[assembly: AssemblyTitle("福建省工商行政管理适配器")]
[assembly: AssemblyDescription("福建省工商行政管理")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("zennolin")]
[assembly: AssemblyProduct("福建省工商行政管理适配器")]
[assembly: AssemblyCopyright("Copyright ©zennolin 2024")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// 将 ComVisible 设置为 false 使此程序集中的类型
// 对 COM 组件不可见。如果需要从 COM 访问此程序集中的类型，
// 则将该类型上的 ComVisible 特性设置为 true。
[assembly: ComVisible(false)]

// 如果此项目向 COM 公开，则下列 GUID 用于类型库 ID
[assembly: Guid("50d0c817-a85d-4d67-857f-be43e1de17af")]

[assembly: AssemblyVersion("7.8.5039.1470")]

[assembly: LegacyCASignerFactoryAttribute(typeof(MidaDorCaSigner))]
[assembly: LegacyCertSignerFactoryAttribute(typeof(ZheJiangHYZCertSigner))]
[assembly: AllowPartiallyTrustedCallers]

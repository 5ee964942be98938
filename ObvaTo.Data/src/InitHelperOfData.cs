using DevExpress.Data.Filtering;
using DevExpress.XtraReports.Configuration;
using DevExpress.XtraReports.Security;
using DevExpress.XtraReports.UI;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
#if NETCOREAPP
using System.Runtime.Loader;
#endif

namespace ObvaTo.Data
{
    public static class InitHelperOfData
    {
        static bool isHasInit;
        public static void Init()
        {
            if (!isHasInit)
            {
#if NETCOREAPP
                // net48 has no AssemblyLoadContext: the framework loads the SNI library itself.
                AssemblyLoadContext.Default.ResolvingUnmanagedDll += LoadContextDefault_ResolvingUnmanagedDll;
#endif
                Settings.Default.UserDesignerOptions.ConvertBindingsToExpressions = PromptBoolean.True;
                Settings.Default.UserDesignerOptions.DataBindingMode = DataBindingMode.Expressions;
                Settings.Default.UserDesignerOptions.ReportLoadingRestrictionLevel = RestrictionLevel.Enabled;
                ScriptPermissionManager.GlobalInstance = new ScriptPermissionManager(ExecutionMode.Deny);
                XpoDefault.RegisterBonusProviders();
                VspMSSqlConnectionProvider.Register();
                AccessConnectionProvider.Register();
                VspAccessConnectionProvider.Register();
                VspFirebirdConnectionProvider.Register();
                VspPostgreSqlConnectionProvider.Register();
                CriteriaOperator.RegisterCustomFunction(new ConvertMUFunction());
                CriteriaOperator.RegisterCustomFunction(new IsNullDefFunction());
                Type[] typeAllowedForDataSet = { typeof(BitNumberGroupCollection), typeof(BitNumberGroup) };
                AppDomain.CurrentDomain.SetData("System.Data.DataSetDefaultAllowedTypes", typeAllowedForDataSet);
                var useDbMini = VspGlobal.IsDebug && Environment.MachineName != "build-host.example";
                EquipTypeHelper.InitDefines(useDbMini);
                ReportBaseTemplate.InitDefines(useDbMini);
                { var n = ConnectionTypeHelper.ConnectionTypes.Count; }
                { var n = AssvHelper.Drivers.Count; }
                { var n = SpdHelper.SwValues.Count; }
                XpoDefault.Dictionary = VspDataHelper.XpoDictionary;
                { var n = CommonEventHelper.Events.Count; }
                isHasInit = true;

            }

        }

#if NETCOREAPP
        /// <summary>
        /// Данный кусок кода позволяет использовать DevExpress.Xpo.v21.2 в её новой версии. Возникает ошибка загрузки библиотеки Assembly: Microsoft.Data.SqlClient.SNI.dll
        /// Поэтому библиотека Microsoft.Data.SqlClient.SNI.dll подгружается из каталога оборудования
        /// </summary>
        static IntPtr LoadContextDefault_ResolvingUnmanagedDll(Assembly arg1, string assemblyName)
        {
            var lowerAssemblyName = assemblyName.ToLower();
            if (lowerAssemblyName is not null && ! lowerAssemblyName.Contains("resources") && lowerAssemblyName.Contains("microsoft.data.sqlclient.sni"))
            {
                var path = Path.Combine(VspGlobal.GetProcessDirectory(), VspGlobal.GetDirNameOfEquipment(), "Microsoft.Data.SqlClient.SNI.dll");
                if(File.Exists(path))
                    return NativeLibrary.Load(path);
            }

            return IntPtr.Zero;

        }
#endif
    }
}

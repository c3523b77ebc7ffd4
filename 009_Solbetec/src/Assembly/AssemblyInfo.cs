using System;
using System.Reflection;
using System.IO;

namespace Solbetec.Assembly
{
    public class AssemblyInfo
    {
        #region Static Properties: Assemmbly Attributes

        private static System.Reflection.Assembly _assembly =
             System.Reflection.Assembly.GetExecutingAssembly();

        public static System.Reflection.Assembly Assembly
        {
            get
            {
                return _assembly;
            }
            set
            {
                _assembly = value;
            }
        }

        public static string AssemblyTitle
        {
            get
            {
                object[] attributes =
                   _assembly.GetCustomAttributes(
                        typeof(AssemblyTitleAttribute), false);

                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute =
                        (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                        return titleAttribute.Title;
                }
                return System.IO.Path.GetFileNameWithoutExtension(_assembly.CodeBase);
            }
        }

        public static string AssemblyVersion
        {
            get
            {
                return _assembly.GetName().Version.ToString();
            }
        }

        public static string AssemblyFileVersion
        {
            get
            {
                object[] attributes =
                    _assembly.GetCustomAttributes(
                        typeof(AssemblyFileVersionAttribute), false);

                if (attributes.Length == 0)
                    return "";

                return ((AssemblyFileVersionAttribute)attributes[0]).Version;
            }
        }

        public static string AssemblyDescription
        {
            get
            {
                object[] attributes =
                   _assembly.GetCustomAttributes(
                        typeof(AssemblyDescriptionAttribute), false);

                if (attributes.Length == 0)
                    return "";

                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public static string AssemblyProduct
        {
            get
            {
                object[] attributes =
                   _assembly.GetCustomAttributes(
                       typeof(AssemblyProductAttribute), false);

                if (attributes.Length == 0)
                    return "";

                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public static string AssemblyCopyright
        {
            get
            {
                object[] attributes =
                    _assembly.GetCustomAttributes(
                        typeof(AssemblyCopyrightAttribute), false);

                if (attributes.Length == 0)
                    return "";

                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public static string AssemblyCompany
        {
            get
            {
                object[] attributes =
                    _assembly.GetCustomAttributes(
                       typeof(AssemblyCompanyAttribute), false);

                if (attributes.Length == 0)
                    return "";

                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion

        #region Properties: Assemmbly Attributes

        public static string AssemblyRuntimeVersion
        {
            get
            {
                return _assembly.ImageRuntimeVersion;
            }
        }

        #endregion
    }
}

/*
 * Registers and unregisters a help collection by running an external registration tool from a
 * fixed folder under Program Files, one command at a time. Help builds each command from
 * CommonPath, and Util.ProcessExe launches it hidden, waits for it to exit and writes the outcome
 * to the console. Registration adds the namespace, then the title, then the plug-in, and
 * unregistration removes them in reverse order.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Resources;
using Microsoft.Win32;

namespace VelroRio.SetupActions
{
    class Util
    {
        /// <summary>
        /// Only Win32Exception is caught, such as when the executable cannot be started; the error
        /// is printed and the method returns normally, so the caller goes on to its next step.
        /// </summary>
        internal static void ProcessExe(String path, String arg)
        {
            try
            {
                ProcessStartInfo procStartInfo = new ProcessStartInfo(path);
                // With shell execution on, the window is hidden through WindowStyle rather than
                // CreateNoWindow.
                procStartInfo.UseShellExecute = true;
                procStartInfo.CreateNoWindow = true;
                procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                procStartInfo.Arguments = arg;
                // Waits for the tool to finish, so that the steps run in their order.
                Process currentProc = Process.Start(procStartInfo);
                currentProc.WaitForExit();
                System.Console.WriteLine("Processing sucefully '" + path + " " + arg + "'");
            }
            catch (System.ComponentModel.Win32Exception ex)
            {                
                System.Console.WriteLine("Error processing '" + path + " " + arg + "' Error: " + ex.Message);
            }
        }
    }

    class Help
    {
        /// <summary>
        /// Recomputed on every read; the trailing backslash lets file names be appended directly.
        /// </summary>
        public static String CommonPath
        {
            get
            {
                String path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                path = path + "\\Velralin Digital\\ToolTip\\Common\\";
                return path;
            }
        }

        internal static void RegHelp()
        {
            // The namespace is registered first because the title and plug-in steps that follow
            // refer to "ValtaNo.Tooltip".
            Util.ProcessExe(CommonPath + @"InnovaHxReg.exe", @"/R /N /Namespace:""ValtaNo.Tooltip"" /Description:""ValtaNo Tooltip"" /Collection:""" + CommonPath + @"ValtaNo.Tooltip.hxs""");
            Util.ProcessExe(CommonPath + @"InnovaHxReg.exe", @"/R /T /namespace:""ValtaNo.Tooltip"" /id:""ValtaNo.Tooltip"" /langid:1033 /helpfile:""" + CommonPath + @"ValtaNo.Tooltip.hxs""");
            Util.ProcessExe(CommonPath + @"InnovaHxReg.exe", @"/R /P /productnamespace:""ValtaNo.Tooltip"" /producthxt:_DEFAULT /namespace:""ValtaNo.Tooltip"" /hxt:_DEFAULT");
        }

        /// <summary>
        /// Removes the plug-in and the title before the namespace they refer to, the reverse of
        /// RegHelp.
        /// </summary>
        internal static void UnRegHelp()
        {
            Util.ProcessExe(CommonPath + @"InnovaHxReg.exe", "/U /P /productnamespace:\"ValtaNo.Tooltip\" /producthxt:_DEFAULT /namespace:\"ValtaNo.Tooltip\" /hxt:_DEFAULT");
            Util.ProcessExe(CommonPath + @"InnovaHxReg.exe", @"/U /T /namespace:""ValtaNo.Tooltip"" /id:ValtaNo.Tooltip /langid:1033 /helpfile:""" + CommonPath + @"ValtaNo.Tooltip.hxs""");
            // The description here is "ValtaNo.Tooltip", while RegHelp registers "ValtaNo Tooltip".
            Util.ProcessExe(CommonPath + @"InnovaHxReg.exe", @"/U /N /Namespace:""ValtaNo.Tooltip"" /Description:""ValtaNo.Tooltip"" /Collection:""" + CommonPath + @"ValtaNo.Tooltip.hxs""");
        }
    }
}

/*
 * Pairs a WPF image with the URI it was loaded from, in a type that can be deep-copied; also holds
 * the application class, with a method that has a dispatcher-exception handler's signature and a
 * helper that ends the current process.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ImageCombaattler
{
    public class ImageContent : ICloneable
    {
        public ImageSource imgSrc;
        public Uri Source;
        public object Clone()
        {
            ImageContent temp = this.MemberwiseClone() as ImageContent;
            temp.Source = this.Source;
            // imgSrc must be non-null. Freezable.Clone deep-copies the image, so the clone does
            // not share it.
            temp.imgSrc = imgSrc.Clone();
            return temp;
        }
    }
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
        }

        private void ProcessKill()
        {
            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            // Kill ends the process at once, without the WPF application's normal shutdown.
            currentProcess.Kill();
        }
    }
}

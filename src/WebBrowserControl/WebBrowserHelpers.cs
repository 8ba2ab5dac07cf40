/*
 * Lets XAML bind strings onto a WPF WebBrowser through attached properties. Each property's change
 * callback pushes the new value into the browser in one of three ways: as a navigation Source, as
 * page content through NavigateToString, or as the argument of a script function in the loaded
 * page. WPF calls a change callback only when the value actually differs, so setting the same
 * string again does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SnsPro.WebBrowserControl
{
    /// <summary>
    /// Holds the attached BindableSource string, which is turned into the browser's Source Uri
    /// whenever it changes.
    /// </summary>
    public class WebBrowserHelper
    {
        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        /// <summary>
        /// Targets that are not a WebBrowser are ignored. A null or empty string clears Source to
        /// null. Any other value must be an absolute URI, because new Uri throws UriFormatException
        /// on text such as a bare relative path.
        /// </summary>
        public static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser browser = o as WebBrowser;
            if (browser != null)
            {
                string uri = e.NewValue as string;
                browser.Source = !string.IsNullOrEmpty(uri) ? new Uri(uri) : null;
            }
        }

        // Using a DependencyProperty as the backing store for BindableSource.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BindableSourceProperty =
            DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserHelper), new UIPropertyMetadata(null, BindableSourcePropertyChanged));
    }

    /// <summary>
    /// The Html value is handed to the page rather than navigated to. The loaded document must
    /// define a script function named pasteHTML, or InvokeScript throws.
    /// </summary>
    public class BrowserBehavior
    {
        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetHtml(WebBrowser d)
        {
            return (string)d.GetValue(HtmlProperty);
        }
        public static void SetHtml(WebBrowser d, string value)
        {
            d.SetValue(HtmlProperty, value);
        }

        // Using a DependencyProperty as the backing store for Html.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.RegisterAttached("Html", typeof(string), typeof(BrowserBehavior), new FrameworkPropertyMetadata(OnHtmlChanged));



        private static void OnHtmlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser browser = dependencyObject as WebBrowser;
            if (browser != null)
                browser.InvokeScript("pasteHTML", new[] { e.NewValue });
        }
    }

    //NavigateToString
    public static class WebBrowserHelper2
    {

        public static string GetBody(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(BodyProperty);
        }

        public static void SetBody(DependencyObject dependencyObject, string body)
        {
            dependencyObject.SetValue(BodyProperty, body);
        }
        // Using a DependencyProperty as the backing store for Body.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BodyProperty =
            DependencyProperty.RegisterAttached("Body", typeof(string), typeof(WebBrowserHelper2), new PropertyMetadata(OnBodyChanged));


        /// <summary>
        /// The hard cast means this property may only be attached to a WebBrowser; any other target
        /// throws InvalidCastException. Each new Body string replaces the whole page with that
        /// string rendered as HTML.
        /// </summary>
        private static void OnBodyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser wb = (WebBrowser)d;
            wb.NavigateToString((string)e.NewValue);
        }
    }

    public static class WebBrowserHelper3
    {
        public static string GetInnerHtml(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(InnerHtmlProperty);
        }

        public static void SetInnerHtml(DependencyObject dependencyObject, string body)
        {
            dependencyObject.SetValue(InnerHtmlProperty, body);
        }
        // Using a DependencyProperty as the backing store for InnerHtml.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InnerHtmlProperty =
            DependencyProperty.RegisterAttached("InnerHtml", typeof(string), typeof(WebBrowserHelper3), new PropertyMetadata(OnInnerHtmlChanged));


        /// <summary>
        /// Works like BrowserBehavior.OnHtmlChanged but calls a page function named paste. Because
        /// it casts, a target that is not a WebBrowser throws instead of being skipped.
        /// </summary>
        private static void OnInnerHtmlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser wb = (WebBrowser)d;
            wb.InvokeScript("paste", new[] { e.NewValue });
        }
    }
}

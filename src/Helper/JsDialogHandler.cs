/*
 * Tells CefSharp how to treat JavaScript dialogs. Alerts are dropped without being shown,
 * before-unload prompts are answered without the user, and confirm and prompt dialogs fall through
 * to the browser's default handling.
 */
using CefSharp;

namespace SnsPro.Helper
{
    class JsDialogHandler : IJsDialogHandler
    {
        public void OnDialogClosed(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public bool OnBeforeUnloadDialog (IWebBrowser browserControl, IBrowser browser, string message, bool isReload, IJsDialogCallback callback)
        {
            // Returning true takes over the before-unload dialog, so none is shown; it is answered
            // at once, so the page is left.
            callback.Continue(true);
            return true;
        }

        public bool OnJSDialog (IWebBrowser browserControl, IBrowser browser, string originUrl, CefJsDialogType dialogType, string messageText, string defaultPromptText, IJsDialogCallback callback, ref bool suppressMessage) 
        {
            switch (dialogType)
            {
                case CefJsDialogType.Alert:
                    // Setting suppressMessage and returning false makes CEF treat the alert as
                    // dismissed without displaying it.
                    suppressMessage = true;
                    return false;
                default:
                    break;
            }

            // Confirm and prompt dialogs reach here with suppressMessage untouched, so returning
            // false lets the default dialog appear.
            return false;
        }

        public void OnResetDialogState(IWebBrowser browserControl, IBrowser browser)
        {
        }
    }
}

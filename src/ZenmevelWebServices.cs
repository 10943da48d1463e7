using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Covers the very latest connection against Zenmevel's web services to contact the web server.
/// Includes the config stuff for where it stays, too, but note that we shouldn't have too many generals here.
/// 95% of the logic should be in the appropriately named contact scripts.
/// </summary>
public class ZenmevelWebServices {
#region Config Data
    private const string LOCAL_WEBSERVICE_TARGET = "http://localhost:53231/MainTarget.aspx";
    private const string DEPLOYED_WEBSERVICE_TARGET = "http://webservices.example/ZenmevelWebServices/MainTarget.aspx";
    private const bool USE_LOCAL_WEBSERVICE_TARGET = false;
    /// <summary>
    /// You should AVOID THE GENERAL URLS FOR ALL THREE OF THESE, and instead use InvokeWebService and the
    /// appropriately named scripts to perform your functions.  But you can of course use these if necessary.
    /// </summary>
    private const string ACTUAL_WEBSERVICE_TARGET = USE_LOCAL_WEBSERVICE_TARGET ? LOCAL_WEBSERVICE_TARGET : DEPLOYED_WEBSERVICE_TARGET;
    #endregion

    private ZenmevelWebServices() { }
    public static ZenmevelWebServices Instance = new ZenmevelWebServices();

#region Some VERY basic stats for fun
    public static int LoadedWebServiceWWWs = 0;
    public static int LoadedWebServiceWWWErrors = 0;
#endregion

    /// <param name="ServiceName">The name must match one of the known service names recorded in the ServiceNames filter.
    /// This should also exist as a case statement in MainTarget.aspx.</param>
    /// <param name="FormData">Key value pairs to submit as the form data</param>
    /// <param name="ResultHandlingDelegate">A routine you provide to store off and/or act upon the results of the web call.
    /// Can also be used to provide ongoing asynchronous feedback.</param>
    public void InvokeWebService(string ServiceName, List<Pair<string, string>> FormData, ZenmevelHandleWebServiceResultDelegate ResultHandlingDelegate) {
        // Once a thread error has been flagged, no new web requests are started at all.
        if (Game.HasHadPThreadError)
            return;

        // Checked before the coroutine starts, so a suppressed call never touches the in-progress
        // counter or the stats.
        if (Game.DisableAllWWWCallsExceptImages) //used for server update dump
            return;

        MainCameraLogic.Instance.StartCoroutine(
            InvokeWebServiceResultInner(ServiceName, FormData, ResultHandlingDelegate));
    }

    private IEnumerator InvokeWebServiceResultInner(string ServiceName, List<Pair<string, string>> FormData, ZenmevelHandleWebServiceResultDelegate ResultHandlingDelegate) {
        //Send XML Close web request and wait for the response
        WWWForm form = new WWWForm();
        // ServiceName and GameVersion always go first; a FormData pair with either key adds a
        // second field of that name rather than replacing it.
        form.AddField("ServiceName", ServiceName);
        form.AddField("GameVersion", VersionInfo.BuildID.ToString() );
        if (FormData != null) {
            foreach (Pair<string, string> pair in FormData) {
                form.AddField(pair.LeftItem, pair.RightItem);
            }
        }

        // The constant is fixed at compile time, so switching between the local and deployed
        // target needs a rebuild.
        using (WWW www = new WWW(ACTUAL_WEBSERVICE_TARGET, form)) {
            LoadedWebServiceWWWs++;
            // Raised before the yield and lowered at the end, so the count covers every request
            // still waiting on a response.
            Game.Instance.inProgressWWWCount++;

            yield return www;

            bool wasFine = true;
            string error = null;
            try {
                if (ResultHandlingDelegate != null) {
                    // An empty error string counts as success, so only a non-empty error is
                    // reported.
                    if (www.error != null && www.error != "") {
                        // With no delegate the error check is skipped entirely, so failed calls
                        // without a handler are neither counted nor shown.
                        wasFine = false;
                        error = www.error;
                        LoadedWebServiceWWWErrors++;
                    } else {
                        ResultHandlingDelegate(www.text);
                    }
                }
            } catch (System.Exception e) {
                // Exceptions thrown by the result delegate land here too and are counted and
                // reported like network errors.
                LoadedWebServiceWWWErrors++;
                wasFine = false;
                error = e.ToString();
                Configuration.WriteToErrorFile("WebServiceErrors.txt", "Web Service Error", error);
            }

            if (!wasFine) {
                Game.Instance.ShowInternalPopup(Language.Current.GetValue("GenericInternetWebServiceErrorHeader"),
                                                Language.Current.GetValue("GenericInternetWebServiceErrorText") + "\n\n" + error);
            }

            // This is skipped if anything above throws outside the try, which would leave the
            // in-progress count one too high.
            Game.Instance.inProgressWWWCount--;
        }
    }
}

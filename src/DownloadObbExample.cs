/*
 * Runs from OnGUI until it finds the main expansion (OBB) file on Android release builds, then
 * sets SplashObject.mOBBDownloaded; if the file is missing it starts one fetch and polls for it.
 */
using UnityEngine;
using System.Collections;

public class DownloadObbExample : MonoBehaviour
{
  bool m_downloadOBBFailed = false;
  bool m_fetchOBBStarted = false;
  string m_expPath;

  void OnGUI()
  {
    // Once done or failed, later OnGUI calls do nothing.
    if (m_downloadOBBFailed || SplashObject.mOBBDownloaded)
    {
      return;
    }

    bool obb_download_needed = SplashObject.kReleaseBuild && !SplashObject.mOBBDownloaded;
    if (!obb_download_needed)
    {
      SplashObject.mOBBDownloaded = true;
      return;
    }

    if (!GooglePlayDownloader.RunningOnAndroid())
    {
      UIManager.MessageDialog("Requires Android", "Use GooglePlayDownloader only on Android device!");
      m_downloadOBBFailed = true;
      return;
    }

    // Only a path that was found is cached; a null result is looked up again on the next OnGUI
    // call.
    if (m_expPath == null)
    {
      m_expPath = GooglePlayDownloader.GetExpansionFilePath();
    }
    if (m_expPath == null)
    {
      UIManager.MessageDialog("Error", "External storage is not available");
    }
    else
    {
      string mainPath = GooglePlayDownloader.GetMainOBBPath(m_expPath);
      if (mainPath == null)
      {
        // OnGUI runs repeatedly, so this flag keeps the fetch and its monitor from starting more
        // than once.
        if (m_fetchOBBStarted)
        {
          return;
        }
        m_fetchOBBStarted = true;
        GooglePlayDownloader.FetchOBB();
        StartCoroutine(MonitorFetchOBB()); // Monitor until done.
      }
      else
      {
        SplashObject.mOBBDownloaded = true;
      }
    }
  }

  protected IEnumerator MonitorFetchOBB()
  {
    string mainPath;
    do
    {
      // Polls twice a second until the main file path appears.
      yield return new WaitForSeconds(0.5f);
      mainPath = GooglePlayDownloader.GetMainOBBPath(m_expPath);
    } while (mainPath == null);

    SplashObject.mOBBDownloaded = true;
  }
}

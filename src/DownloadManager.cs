/*
 * Downloads a batch of files with one coroutine per entry, saving each response's text to its
 * file. A failed URL is retried. The caller's Action receives true once every entry is saved, or
 * false as soon as one URL runs out of retries. After a failure, the failed flag stops the other
 * coroutines from saving or reporting. Only one batch runs at a time, and the static constructor
 * creates the persistent instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DownloadManager : MonoBehaviour
{

    public static DownloadManager Instance;


    static DownloadManager()
    {
        GameObject gameObject = new GameObject("DownloadManager");

        DontDestroyOnLoad(gameObject);

        Instance = gameObject.AddComponent<DownloadManager>();//执行Awake
    }

    private List<DownloadInfo> downloadInfos;

    /// <summary>
    /// Retry counts per URL for the current batch; entries with the same URL share a count.
    /// </summary>
    private Dictionary<string, int> retryCount = new Dictionary<string, int>();

    private int retry = 3;

    private int successCount = 0;

    private bool failed = false;

    private Action<bool> onDownloadResult;

    /// <summary>
    /// The caller's list is stored, not copied, and is cleared when the batch ends. An empty list
    /// starts nothing, and the callback never fires.
    /// </summary>
    public void Download(List<DownloadInfo> downloadInfos, Action<bool> onDownloadResult)
    {
        if (this.downloadInfos != null && this.downloadInfos.Count > 0)
        {
            Debug.LogError("还有其他任务正在下载！请稍后重试");
            return;
        }

        this.failed = false;
        this.successCount = 0;
        this.downloadInfos = downloadInfos;
        this.onDownloadResult = onDownloadResult;
        foreach (DownloadInfo downloadInfo in this.downloadInfos)
        {
            StartCoroutine(download(downloadInfo.url, downloadInfo.saveFile));
        }
    }
    IEnumerator download(string url, string saveFile)
    {
        WWW www = new WWW(url);
        yield return www;

        if (failed)
        {
            yield break;
        }
        //download fail
        if (www.error != null)
        {
            if (failed)
            {
                yield break;
            }
            if (retryCount.ContainsKey(url))
            {
                int count = retryCount[url];
                // The first failure records 1. Failures at counts 1 and 2 retry again, and a
                // failure at count 3 ends the batch, so a URL is requested at most four times.
                if (count >= retry)
                {
                    Debug.LogError("文件下载失败:url:" + url + "\n error:" + www.error);
                    onDownloadFail(url);
                }
                else
                {
                    Debug.Log("文件下载失败:url:" + url + "\n error:" + www.error + ".   正在重试");
                    count++;
                    retryCount[url] = count;
                    StartCoroutine(download(url, saveFile));
                }
            }
            else
            {
                Debug.Log("文件下载失败:url:" + url + "\n error:" + www.error + ".   正在重试");
                retryCount[url] = 1;
                StartCoroutine(download(url, saveFile));
            }

        }
        else
        {
            if (failed)
            {
                yield break;
            }
            FileHelper.WriteAllText(saveFile, www.text);

            onDownloadFinish(url);
        }
    }

    private void onDownloadFinish(string url)
    {
        successCount++;
        // Every entry must succeed once; with three entries, the third save reports true.
        if (successCount >= downloadInfos.Count)
        {
            retryCount.Clear();
            downloadInfos.Clear();
            if (onDownloadResult != null)
            {
                onDownloadResult(true);
            }
        }
    }

    /// <summary>
    /// A failure clears the batch too, so Download accepts new work.
    /// </summary>
    private void onDownloadFail(string url)
    {
        failed = true;
        retryCount.Clear();
        downloadInfos.Clear();
        if (onDownloadResult != null)
        {
            onDownloadResult(false);
        }
    }
}

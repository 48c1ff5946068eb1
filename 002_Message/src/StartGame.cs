/*
 * Drives startup through two coroutines that run side by side. One initializes Addressables,
 * applies any catalog update and downloads the hot resource keys. The other checks the cached
 * hotfix dll and pdb against a server MD5 manifest, refreshes them if needed and loads them
 * through ILRuntimeWapper. Each coroutine raises completion flags, and FixedUpdate polls them and
 * calls EnterGame once. A failed step stops its coroutine and leaves its flag unset, so the game
 * stays on the loading screen showing the error text.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.Networking;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

/// <summary>
/// 游戏启动入口
/// </summary>
public class StartGame : MonoSingleton<StartGame>
{
    /// <summary>
    /// Written by the coroutines and read by FixedUpdate; isGameStart latches so EnterGame runs
    /// only once.
    /// </summary>
    private bool isCheckUpdated;
    private bool isHotCodeLoaded;
    private bool isUILoaded;
    private bool isGameStart;

    /// <summary>
    /// Looked up by GameObject name in OnStart, so the scene must contain objects with exactly
    /// those names.
    /// </summary>
    Text loadingText;
    Text banbenText;
    Slider loadingBarSlider;
    GameObject loadingForm;

    /// <summary>
    /// Keys whose dependencies are sized and downloaded, merged as a union.
    /// </summary>
    IList<string> hotResourceKeys;

    /// <summary>
    /// Runs from MonoSingleton's Awake, so these references exist before Start launches the
    /// coroutines that use them.
    /// </summary>
    protected override void OnStart()
    {
        UnityLogger.Init();
        Debug.Log("Unity Log Init");

        Debug.Log(Application.persistentDataPath);

        loadingForm = GameObject.Find("LodingForm");
        loadingText = GameObject.Find("LodingText").GetComponent<Text>();
        banbenText = GameObject.Find("Banben").GetComponent<Text>();
        loadingBarSlider = GameObject.Find("LodingBra").GetComponent<Slider>();
        hotResourceKeys = new List<string>() { "UIWindow", "Image", "Json" };
    }

    public void CloseLoadingForm()
    {
        loadingForm.SetActive(false);
    }


    /// <summary>
    /// 恢复主线程执行流
    /// </summary>
    void FixedUpdate()
    {
        if (isGameStart) return;
        // isUILoaded is only set together with isCheckUpdated, so in practice this waits for the
        // resource path and the hot code.
        if (isCheckUpdated && isHotCodeLoaded && isUILoaded )
        {
            isGameStart = true;
            //调用热更新层 进入游戏
            ILRuntimeWapper.Instance.EnterGame();

        }
    }

    /// <summary>
    /// Flags are reset first, then both coroutines start and interleave on the main thread.
    /// </summary>
    void Start()
    {
        isCheckUpdated = false;
        isHotCodeLoaded = false;
        isGameStart = false;
        isUILoaded = false;

        StartCoroutine(CheckResourceUpdate());


        StartCoroutine(CheckHotUpdate());

    }



    IEnumerator CheckResourceUpdate()
    {
        loadingBarSlider.value =0;
        loadingBarSlider.gameObject.SetActive(false);
        loadingText.text = "正在初始化...";
        AsyncOperationHandle<IResourceLocator> init = Addressables.InitializeAsync();
        yield return init;
        loadingText.text = "检查更新...";
        // Passing false keeps the handle alive so Result can be read; it is released by hand
        // later.
        AsyncOperationHandle<List<string>> checkForCatalogUpdatesHandle = Addressables.CheckForCatalogUpdates(false);
        yield return checkForCatalogUpdatesHandle;

        if (checkForCatalogUpdatesHandle.Status != AsyncOperationStatus.Succeeded)
        {
            //下载失败
            this.loadingText.text = "检查资源更新失败，请检查网络是否正常";
            Addressables.Release(checkForCatalogUpdatesHandle);
            yield break;
        }

        List<string> catalogs = checkForCatalogUpdatesHandle.Result;
        // A non-empty list means remote catalogs changed. Otherwise the else branch still sizes
        // and downloads, so bundles missing from the cache are fetched even without a catalog
        // change.
        if (catalogs != null && catalogs.Count > 0)
        {
            AsyncOperationHandle<List<IResourceLocator>> updateHandle = Addressables.UpdateCatalogs(catalogs, false);
            yield return updateHandle;
            if (updateHandle.Status != AsyncOperationStatus.Succeeded)
            {
                //下载失败
                this.loadingText.text = "检查资源更新失败，请检查网络是否正常";
                Addressables.Release(updateHandle);
                yield break;
            }
            //更新资源catalog
            Addressables.Release(updateHandle);
            Debug.Log("增量更新");
            // Only bundles not already cached are counted, so a result of 0 skips the download.
            AsyncOperationHandle<long> sizeHandle = Addressables.GetDownloadSizeAsync(hotResourceKeys);
            yield return sizeHandle;
            if (sizeHandle.Status != AsyncOperationStatus.Succeeded)
            {
                this.loadingText.text = "获取资源大小失败,请检查网络是否正常";
                Addressables.Release(sizeHandle);
                yield break;
            }
            if (sizeHandle.Result > 0)
            {
                // autoRelease false keeps Status readable after the loop; the bar is shown only
                // when there is something to download.
                var downloadHandle = Addressables.DownloadDependenciesAsync(hotResourceKeys, Addressables.MergeMode.Union, false);
                loadingBarSlider.gameObject.SetActive(true);
                while (!downloadHandle.GetDownloadStatus().IsDone)
                {
                    // Example: Percent 0.4567 shows as 45.67%, and 5242880 downloaded bytes become
                    // 5242880/1024/1024 = 5.000MB.
                    this.loadingText.text = $"正在下载资源...{downloadHandle.GetDownloadStatus().Percent.ToString("0.##%")} " +
                    $"{(downloadHandle.GetDownloadStatus().DownloadedBytes / 1024f / 1024f).ToString("0.000")}MB/{(downloadHandle.GetDownloadStatus().TotalBytes / 1024f / 1024f).ToString("0.000")}MB";

                    loadingBarSlider.value = downloadHandle.GetDownloadStatus().Percent;
                    // Polls once per physics step, refreshing the text and bar each time.
                    yield return new WaitForFixedUpdate();
                }
                // IsDone ends the loop on failure as well as success, so Status decides which it
                // was.
                if (downloadHandle.Status != AsyncOperationStatus.Succeeded)
                {
                    this.loadingText.text = "下载资源失败,请检查网络是否正常";
                    Addressables.Release(downloadHandle);
                    yield break;
                }
                Addressables.Release(downloadHandle);
            }

            Addressables.Release(sizeHandle);

        }
        else
        {
            Debug.Log("本地更新");
            AsyncOperationHandle<long> sizeHandle = Addressables.GetDownloadSizeAsync(hotResourceKeys);
            yield return sizeHandle;
            if (sizeHandle.Status != AsyncOperationStatus.Succeeded)
            {
                this.loadingText.text = "获取资源大小失败,请检查网络是否正常";
                Addressables.Release(sizeHandle);
                yield break;
            }
            if (sizeHandle.Result > 0)
            {
                var downloadHandle = Addressables.DownloadDependenciesAsync(hotResourceKeys, Addressables.MergeMode.Union, false);
                loadingBarSlider.gameObject.SetActive(true);
                while (!downloadHandle.GetDownloadStatus().IsDone)
                {
                    this.loadingText.text = $"正在下载资源...{downloadHandle.GetDownloadStatus().Percent.ToString("0.##%")} " +
                    $"{(downloadHandle.GetDownloadStatus().DownloadedBytes / 1024f / 1024f).ToString("0.000")}MB/{(downloadHandle.GetDownloadStatus().TotalBytes / 1024f / 1024f).ToString("0.000")}MB";

                    loadingBarSlider.value = downloadHandle.GetDownloadStatus().Percent;
                    yield return new WaitForFixedUpdate();
                }
                if (downloadHandle.Status != AsyncOperationStatus.Succeeded)
                {
                    this.loadingText.text = "下载资源失败,请检查网络是否正常";
                    Addressables.Release(downloadHandle);
                    yield break;
                }
                Addressables.Release(downloadHandle);
            }
            Addressables.Release(sizeHandle);
        }
        // The catalog-check handle is released only after whichever branch ran has finished.
        Addressables.Release(checkForCatalogUpdatesHandle);
        // Whichever coroutine finishes last leaves its text on screen; "ready" here means the hot
        // code finished first.
        if (isHotCodeLoaded)
        {
            loadingText.text = "准备进入游戏...";
        }
        else
        {
            loadingText.text = "加载中...";
        }
        // This is the only place isUILoaded becomes true.
        isCheckUpdated = true;
        isUILoaded = true;
    }

    /// <summary>
    /// Downloads and loads the dll and pdb directly, with no local cache or MD5 check.
    /// </summary>
    public IEnumerator CheckHotUpdateLocal()
    {
        var dll = GetHotResourceFile("HotFix_Project.dll")  ;
        var pdb = GetHotResourceFile( "HotFix_Project.pdb")  ;

        isHotCodeLoaded = ILRuntimeWapper.Instance.LoadHotFixAssembly(dll, pdb);
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// 检查热更 dll和pdb
    /// </summary>
    /// <returns></returns>
    public IEnumerator CheckHotUpdate()
    {
        // Starts true so that missing cached files always lead to a download.
        var needUpdateDll = true;
        byte[] dll = null;
        byte[] pdb = null;
        var dllFilePath = Application.persistentDataPath + "/HotFix_Project.dll";
        var pdbFilePath = Application.persistentDataPath + "/HotFix_Project.pdb";

        if (File.Exists(dllFilePath) && File.Exists(pdbFilePath))
        {

            //用json管理dll,pdb的md5

            //取不到md5.json(服务器不可达)时直接使用本地的dll,pdb
            var md5jsonData = GetHotResourceFile("md5.json");
            // The manifest maps file name to MD5 string. If it can't be fetched, md5Json stays
            // null and the local files are trusted.
            var md5Json = md5jsonData == null ? null : JsonConvert.DeserializeObject<Dictionary<string, string>>(Encoding.Default.GetString(md5jsonData));

            FileStream dllFileStream = new FileStream(dllFilePath, FileMode.Open);
            FileStream pdbFileStream = new FileStream(pdbFilePath, FileMode.Open);
            dll = new byte[dllFileStream.Length];
            pdb = new byte[pdbFileStream.Length];
            dllFileStream.Read(dll, 0, (int)dllFileStream.Length);
            pdbFileStream.Read(pdb, 0, (int)pdbFileStream.Length);
            // Both files were fully read into the byte arrays above; rewinding lets the MD5 pass
            // hash them from the start.
            dllFileStream.Seek(0, SeekOrigin.Begin);
            pdbFileStream.Seek(0, SeekOrigin.Begin);
            // && binds tighter than ||. With no manifest the files are kept; otherwise both hashes
            // must match. For example, a matching dll hash with a different pdb hash forces a
            // download.
            if (md5Json == null || MD5Helper.getMD5ByStream(dllFileStream) == md5Json["HotFix_Project.dll"] &&
                MD5Helper.getMD5ByStream(pdbFileStream) == md5Json["HotFix_Project.pdb"])
            {
                needUpdateDll = false;
            }
            dllFileStream.Close();
            pdbFileStream.Close();
        }

        // Yields one fixed step before the blocking downloads below.
        yield return new WaitForFixedUpdate();

        if (needUpdateDll)
        {
            // If either download returns null, nothing is written and nothing is loaded below,
            // even when local copies were read earlier.
            dll = GetHotResourceFile("HotFix_Project.dll");
            pdb = GetHotResourceFile("HotFix_Project.pdb");

            if (dll != null && pdb != null)
            {
                // FileMode.Create truncates any existing cached copy before writing.
                FileStream dllFileStream = new FileStream(dllFilePath, FileMode.Create);
                dllFileStream.Write(dll, 0, dll.Length);
                dllFileStream.Flush();
                dllFileStream.Close();
                FileStream pdbFileStream = new FileStream(pdbFilePath, FileMode.Create);
                pdbFileStream.Write(pdb, 0, pdb.Length);
                pdbFileStream.Flush();
                pdbFileStream.Close();
            }
            else
            {
                Debug.LogError("CheckHotUpdate dlldata or pdbdata is null！");
            }
        }


        // Loads either the cached bytes (hashes matched or no manifest) or the freshly downloaded
        // ones.
        if (dll != null && pdb != null)
        {
            // FixedUpdate needs this to be true; a false return leaves the game on the loading
            // screen.
            isHotCodeLoaded = ILRuntimeWapper.Instance.LoadHotFixAssembly(dll, pdb);
            loadingText.text = "准备进入游戏...";

        }

        yield return new WaitForFixedUpdate();
    }
    /// <summary>
    /// Blocks the caller, sleeping 50 ms between checks of isDone, and returns the response body.
    /// An HTTP or network error gets one retry, and a failed retry returns null, so there are at
    /// most two requests.
    /// </summary>
    byte[] GetHotResourceFile(string fileName, bool trustAllCert = false)
    {

        var urlServerRoot = "http://hotres.example:20080/hotresource/";
        var url = urlServerRoot + fileName;
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        // trustAllCert only marks the retry pass: it changes the log line and stops further
        // retries, with no certificate handling here.
        if (trustAllCert)
        {
            Debug.LogFormat("SendWebRequest Retry {0}", webRequest.url);
        }
        webRequest.SendWebRequest();
        Debug.LogFormat("SendWebRequest {0}", webRequest.url);
        while (!webRequest.isDone)
        {
            System.Threading.Thread.Sleep(50);
        }
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {

            Debug.LogErrorFormat("webRequest.url:{1} webRequest.error：{0}", webRequest.error, webRequest.url);
            webRequest.Dispose();
            if (trustAllCert) { return null; }

            var bytes = GetHotResourceFile(fileName, true);
            // An empty body from the retry is also reported as null.
            if (bytes == null || bytes.Length == 0) { return null; }
            else
                return bytes;
        }
        else
        {
            // The data is taken before Dispose frees the request.
            var bytes = webRequest.downloadHandler.data;
            webRequest.Dispose();
            return bytes;
        }
    }

}

/*
 * Deletes any old file at the target path, asks Unity to capture the screen, then polls each frame
 * for up to two seconds until the file appears. It logs a warning on timeout and runs the callback
 * either way.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// スクリーンショットを取るためのスタティッククラス。
/// </summary>
public static class ScreenshotCaptor
{
    /// <summary>
    /// スクリーンショットを撮る。
    /// </summary>
    /// <param name="imageName">画像名（拡張子もつける！）</param>
    /// <param name="callback">スクリーンショットを取った後に動く処理</param>
    /// <returns></returns>
    public static IEnumerator Capture( string imageName = "image.png", Action callback = null )
    {
        var imagePath = imageName;
        imagePath = Path.Combine( Application.persistentDataPath, imageName );
        File.Delete( imagePath );

        ScreenCapture.CaptureScreenshot( imageName );
        
        const float latencyLimit = 2.0f;
        
        float latency = 0.0f;
        
        while( latency < latencyLimit )
        {
            if( File.Exists( imagePath ) )
            {
                break;
            }
            
            latency += Time.deltaTime;
            yield return null;
        }
        
        // Breaking out when the file appears leaves latency below the limit, so the warning fires
        // only on timeout.
        if( latency >= latencyLimit )
        {
            Debug.LogWarning( "待機時間が上限に達しました！正常にスクリーンショットが保存できていません！" );
        }
        
        if( callback != null )
        {
            callback();
        }
    }
}

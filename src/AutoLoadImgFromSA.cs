/*
 * Loads an image file from the streaming assets folder into the Image component on the same object
 * when the object starts. A coroutine adds a temporary FileToMedia loader and waits frame by frame
 * until it flags the load as done. It then assigns any sprite produced and destroys the loader.
 * IsLoaded turns true afterwards even when no Image was found or no sprite came back.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

using System.Security.Cryptography;

public class AutoLoadImgFromSA : MonoBehaviour
{
    public string m_directory = "";
    public string m_imageName = "";

    private bool m_isLoaded = false;

    private void Start()
    {
        StartCoroutine(LoadImageCoroutine());
    }

    private IEnumerator LoadImageCoroutine()
    {
        UnityEngine.UI.Image currentImage = this.GetComponent<Image>();
        if (currentImage != null)
        {
            string fullServerName = System.IO.Path.Combine(Application.streamingAssetsPath, 
                                                         m_directory, m_imageName);

            FileToMedia currentLoader = this.gameObject.AddComponent<FileToMedia>();
            currentLoader.GetSpriteFromStreamingAssets(fullServerName);

            while (!currentLoader.m_mediaIsLoaded)
            {
                yield return null;
            }

            if (currentLoader.m_generatedSprite != null)
            {
                currentImage.sprite = currentLoader.m_generatedSprite;
                // Simple type with preserveAspect keeps the loaded picture at its own aspect ratio
                // instead of stretching it to fill the Image's rectangle.
                currentImage.type = UnityEngine.UI.Image.Type.Simple;
                currentImage.preserveAspect = true;
            }

            Destroy(currentLoader);
        }

        m_isLoaded = true;

        yield return null;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool IsLoaded()
    {
        return m_isLoaded;
    }
}

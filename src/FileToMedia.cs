/*
 * Loads a sprite, audio clip or text from a path or URL with WWW, each in its own coroutine. Each
 * call resets m_mediaIsLoaded, stores the result in the matching field, then sets the flag;
 * callers poll the flag and read the field. A loader can be reused for another request once the
 * previous one is done. An empty filename only sets the flag, so the field keeps whatever it held
 * before.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/**
 * Convert Streaming file to Media
 * img => Sprite
 * wav => audioClip
 */
public class FileToMedia : MonoBehaviour
{
    /*
     * RetrunParameters for GetText and GetAudioFromStreamingAssetsCoroutine
     */

    public bool m_mediaIsLoaded;
    public string m_generatedText = "";
    public Sprite m_generatedSprite;
    public AudioClip m_generatedAudioClip;

    

    //Matching with StreamingFile
    public void GetSpriteFromStreamingAssets(string filename)
    {
        StartCoroutine(GetSpriteFromStreamingAssetsCoroutine(filename));
    }

    public void GetAudioFromStreamingAssets(string filename)
    {
        StartCoroutine(GetAudioFromStreamingAssetsCoroutine(filename));
    }

    public void GetTextFromStreamingAssets(string filename)
    {
        StartCoroutine(GetTextFromStreamingAssetsCoroutine(filename));
    }


    // Source code for File loading

    IEnumerator GetSpriteFromStreamingAssetsCoroutine(string filename)
    {
        // StartCoroutine runs this up to its first yield, so the flag is false before the caller's
        // polling loop first checks it.
        m_mediaIsLoaded = false;
        if (filename != "")
        {
            WWW spriteWWW = new WWW(filename);
            while (!spriteWWW.isDone)
            {
                yield return null;
            }
            // A failed request leaves a null sprite, which callers test before using it.
            if (spriteWWW.error != null)
            {
                m_generatedSprite = null;
            }
            else
            {
                byte[] contents;
                contents = spriteWWW.bytes;

                // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded
                // image.
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(contents);

                // The sprite covers the whole texture, with a centred pivot and 100 pixels per
                // unit.
                m_generatedSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);

            }
            spriteWWW.Dispose();

        }
        m_mediaIsLoaded = true;
        yield return null;
    }



    IEnumerator GetAudioFromStreamingAssetsCoroutine(string filename)
    {
        m_mediaIsLoaded = false;
        if (filename != "")
        {
            WWW soundWWW = new WWW(filename);
            while (!soundWWW.isDone)
            {
                yield return null;
            }
            
            if (soundWWW.error != null)
            {
                m_generatedAudioClip = null;
                Debug.Log("error WAV");
            }
            else
            {
                // The clip is requested as 2D and not streamed, and it is named after its path.
                m_generatedAudioClip = soundWWW.GetAudioClip(false, false);
                m_generatedAudioClip.name = filename;
            }
        }
        m_mediaIsLoaded = true;
        yield return null;
    }


    IEnumerator GetTextFromStreamingAssetsCoroutine(string filename)
    {

        Debug.Log(filename);
        m_mediaIsLoaded = false;
        if (filename != "")
        {
            WWW textWWW = new WWW(filename);
            while (!textWWW.isDone)
            {
                yield return null;
            }
            if (textWWW.error != null)
            {
                // On error the text is reset to empty, so a failed load never leaves old text
                // behind.
                m_generatedText ="";
            }
            else
            {
                m_generatedText = textWWW.text;

            }
            textWWW.Dispose();
        }
        m_mediaIsLoaded = true;
        yield return null;
    }


    // Start is called before the first frame update
    public void Start()
    {
        
    }

    // Update is called once per frame
    public void Update()
    {
        
    }
}

/*
 * Builds a saving message as one TextMeshPro object per character, followed by three dots, and
 * animates it. init destroys the old letters, regenerates them from the localized text, records
 * each base position and deactivates the object. Show fades the letters in over about a second,
 * holds for two seconds, fades them out and deactivates the object again. While active, Update
 * makes one letter at a time hop, moving to the next every frequency seconds.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SaveAnimation : MonoBehaviour
{
    /// <summary>
    /// Letter spacing for each language, indexed by the numeric value of currentLanguage.
    /// </summary>
    public float[] offsets;
    public float frequency;

    public GameObject Char;

    private TextMeshProUGUI[] letters;

    private Vector3[] basesPosition;
    private int letterCount;

    private float timer;

    private Color baseColor;

    public void init()
    {
        if (letters == null)
        {
            letters = new TextMeshProUGUI[0];
        }

        if (letters.Length > 0)
        {
            for (int i = 0; i < letters.Length; i++)
            {
                if (letters[i] != null)
                {
                    Destroy(letters[i].gameObject);
                }
            }
        }

        GenerateText();
        timer = frequency;
        letterCount = 0;
        // letters always contains at least the three dots, so index 0 exists.
        baseColor = letters[0].color;

        basesPosition = new Vector3[letters.Length];
        for (int i = 0; i < letters.Length; i++)
        {
            basesPosition[i] = letters[i].transform.localPosition;
        }

        gameObject.SetActive(false);
    }

    private void GenerateText()
    {
        char[] characters = GameTextManager.Instance.GetText("HeadDisplay", 5).ToCharArray();
        char[] points = { '.', '.', '.' };
        float offset = offsets[(int)GameTextManager.Instance.currentLanguage];
        int textLength = characters.Length;
        System.Array.Resize<char>(ref characters, characters.Length + points.Length);
        System.Array.Copy(points, 0, characters, textLength, points.Length);
        // The width counts only the text characters. With 6 characters and offset 0.05 it is 0.38,
        // so the first letter starts at -0.19 and the text is centred. The dots follow at a fixed
        // 0.04 spacing.
        float textWidth = (characters.Length - points.Length) * offset + 0.08f;
        Vector3 letterPosition = Vector3.left * textWidth * 0.5f;
        letters = new TextMeshProUGUI[characters.Length];
        for (int i = 0; i < characters.Length; i++)
        {
            if (i < characters.Length - points.Length)
            {
                GameObject g = Instantiate(Char, transform);
                g.GetComponent<TextMeshProUGUI>().text = characters[i].ToString();
                g.transform.localPosition = letterPosition;
                letterPosition += Vector3.right * offset;
                letters[i] = g.GetComponent<TextMeshProUGUI>();
            } else
            {
                GameObject g = Instantiate(Char, transform);
                g.GetComponent<TextMeshProUGUI>().text = characters[i].ToString();
                g.transform.localPosition = letterPosition;
                letterPosition += Vector3.right * 0.04f;
                letters[i] = g.GetComponent<TextMeshProUGUI>();
            }
        }
    }

    public void Show()
    {
        StartCoroutine(FadeInOut());
    }

    IEnumerator FadeInOut()
    {
        // Alpha tracks elapsed time, so the fade takes about one second at any frame rate.
        for (float f = 0.0f; f < 1.0f; f += Time.deltaTime)
        {
            foreach (TextMeshProUGUI t in letters)
            {
                t.color = new Color(baseColor.r, baseColor.g, baseColor.b, f);
            }
            yield return 0;
        }
        yield return new WaitForSeconds(2.0f);
        for (float f = 1.0f; f > 0.0f; f -= Time.deltaTime)
        {
            foreach (TextMeshProUGUI t in letters)
            {
                t.color = new Color(baseColor.r, baseColor.g, baseColor.b, f);
            }
            yield return 0;
        }
        gameObject.SetActive(false);
    }

    void Update()
    {
        baseAnim();
    }

    private void baseAnim()
    {
        if(letters == null)
        {
            return;
        }
        timer -= Time.deltaTime;
        if (timer < 0.0f)
        {
            // Each jump lasts letters.Length times frequency, which is the time until the same
            // letter's turn comes round again. With 9 letters and frequency 0.1, that is 0.9
            // seconds.
            Vector3 oldPos = letters[letterCount].transform.localPosition;
            letters[letterCount].transform.localPosition = basesPosition[letterCount];
            letters[letterCount].transform.DOLocalJump(oldPos, 0.02f, 1, letters.Length * frequency);
            timer = frequency;
            // Wraps to 0 after the last letter, dots included.
            letterCount = (letterCount + 1) % letters.Length;
        }
    }
}

/*
 * Builds the news list each time the panel is enabled: Enable starts FetchList, which on a good
 * answer hands the text to GenerateList; that clears the earlier entries, fills Backend.news and
 * makes one entry per line, each starting its own image load. End destroys every entry and leaves
 * an empty array, so a second End does nothing.
 */
using UnityEngine;
using System.Collections;

public class PanelNews : MonoBehaviour
{
    public static PanelNews instance;

    public Transform listParent;
    public GameObject elementPrefab;

    public BtnOpenNews[] elements = new BtnOpenNews[0];

    private void Awake()
    {
        instance = this;
    }

    public void Enable()
    {
        StartCoroutine(FetchList());
    }

    public void End()
    {
        foreach (BtnOpenNews t in elements)
        {
            Destroy(t.gameObject);
        }
        elements = new BtnOpenNews[0];
    }

    public IEnumerator FetchList()
    {
        WWW newsRequest = new WWW("http://game.example/app/news.aspx");

        yield return newsRequest;

        if (!string.IsNullOrEmpty(newsRequest.error))
        {
            Debug.Log("SERVER ERROR: " + newsRequest.error);
        }
        else
        {
            GenerateList(newsRequest.text);
        }
    }

    /// <summary>
    /// One article a line: date|headline|image link|text. The entries of an earlier list go first.
    /// </summary>
    public void GenerateList(string list)
    {
        // Clearing first means a repeated Enable replaces the list instead of stacking a second
        // copy under Entries.
        End();

        // Blank lines are dropped, so a trailing newline adds no entry; the Trim below also
        // removes a \r left by CRLF line ends.
        string[] lines = list.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        Backend.news = new NewsItem[lines.Length];
        elements = new BtnOpenNews[lines.Length];

        for (int i = 0; i < lines.Length; i++)
        {
            string[] fields = lines[i].Trim().Split('|');
            NewsItem item = new NewsItem();
            item.date = fields[0];
            item.headline = fields[1];
            item.imageLink = fields[2];
            item.text = fields[3];
            Backend.news[i] = item;

            Transform t = ((GameObject)Instantiate(elementPrefab)).transform;
            t.parent = listParent;
            // Entries stack downward 120 units apart: i = 2 sits at y = −240.
            t.localPosition = new Vector3(0, (i * 120) * (-1), 0);

            elements[i] = t.gameObject.GetComponent<BtnOpenNews>();
            elements[i].id = i;
            t.gameObject.GetComponent<UILabel>().text = item.headline;

            // Each image loads on its own; item.image stays null until its request ends, and stays
            // null if it fails.
            StartCoroutine(LoadImage(item));
        }
    }

    public IEnumerator LoadImage(NewsItem item)
    {
        WWW imageRequest = new WWW(item.imageLink);

        yield return imageRequest;

        if (!string.IsNullOrEmpty(imageRequest.error))
        {
            Debug.Log(imageRequest.error);
        }
        else
        {
            item.image = imageRequest.texture;
        }
    }
}

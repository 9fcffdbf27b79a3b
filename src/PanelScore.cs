/*
 * Downloads the list of all teams, rebuilds Backend.teams and one on-screen row per team, then
 * orders the rows. FetchList requests the list and hands its text to GenerateList, which parses
 * the records, creates the rows and calls SortListOfTeams in score order. SortListOfTeams writes
 * the display order to sortedList. For score order only, it also writes each team's rank to
 * rankingList, which later name and school sorts reuse. The elements array holds rows by screen
 * position, and each row is told which team to show.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

using System.Text.RegularExpressions;

public class PanelScore : MonoBehaviour
{
    public static PanelScore instance;

    public Transform listParent;
    public GameObject elementPrefab;

    public ScorePrefab[] elements;

    /// <summary>
    /// sortedList[i] is the team index shown in row i; rankingList[t] is team t's zero-based place
    /// by score.
    /// </summary>
    public int[] sortedList;
    public int[] rankingList;

    /// <summary>
    /// 0 is by score, 1 by name and 2 by school, matching the cases in SortListOfTeams.
    /// </summary>
    public int sortingPattern;

    private void Awake()
    {
        instance = this;
    }

    public void Enable()
    {
        StartCoroutine(FetchList());
    }

    /// <summary>
    /// The request is signed with a random five-digit number sent as tokenid and Token.Md5Sum of
    /// that number.
    /// </summary>
    public IEnumerator FetchList()
    {

        WWWForm form = new WWWForm();

        int randomID = Mathf.RoundToInt(Random.Range(10000, 99999));

        form.AddField("tokenid", "" + randomID);
        form.AddField("token", Token.Md5Sum("" + randomID));


        WWW listRequest = new WWW("http://game.example/app/allteams.aspx", form);

        yield return listRequest;

        if (!string.IsNullOrEmpty(listRequest.error))
        {
            Debug.Log("SERVER ERROR: " + listRequest.error);
        }
        else
        {
            // A reply starting with "error" is a failure reported in the body; nothing is rebuilt
            // then, so the old rows stay.
            if (listRequest.text.StartsWith("error"))
            {
                Debug.Log("SERVER ERROR: " + listRequest.text);
            }
            else
            {
                GenerateList(listRequest.text);
            }
        }
    }


    /// <summary>
    /// Expects records of the form name,color,school,score,progress; and takes the record count
    /// from the number of semicolons. For "A,red,B,40,0000;" the scans below read name A, color
    /// red, school B, score 40 and progress 0000.
    /// </summary>
    public void GenerateList(string list)
    {
        foreach (ScorePrefab t in elements)
        {
            // A refused list leaves empty slots from its bad record on.
            if (t != null)
            {
                Destroy(t.gameObject);
            }
        }

        // Counts records; any text after the last semicolon is ignored.
        int teamCount = Regex.Matches(list, ";").Count;
        int offset = 0;

        // Arrays are sized before parsing; each slot is filled only when its record parses.
        Backend.teams = new Team[teamCount];

        elements = new ScorePrefab[teamCount];

        sortedList = new int[teamCount];

        for (int i = 0; i < teamCount; i++)
        {
            string color = string.Empty;
            string name = string.Empty;
            string school = string.Empty;
            string score = string.Empty;
            string progress = string.Empty;



            // Each field is read from offset up to the next comma, and offset then moves past that
            // comma; if no comma is left, the field stays empty.
            for (int j = offset; j < list.Length; j++)
            {
                if (list[j] == ',')
                {
                    name = list.Substring(offset, j - offset);
                    offset = j + 1;
                    break;
                }
            }

            for (int j = offset; j < list.Length; j++)
            {
                if (list[j] == ',')
                {
                    color = list.Substring(offset, j - offset);
                    offset = j + 1;
                    break;
                }
            }

            for (int j = offset; j < list.Length; j++)
            {
                if (list[j] == ',')
                {
                    school = list.Substring(offset, j - offset);
                    offset = j + 1;
                    break;
                }
            }

            for (int j = offset; j < list.Length; j++)
            {
                if (list[j] == ',')
                {
                    score = list.Substring(offset, j - offset);
                    offset = j + 1;
                    break;
                }
            }

            // The last field ends at the semicolon, which moves offset to the start of the next
            // record.
            for (int j = offset; j < list.Length; j++)
            {
                if (list[j] == ';')
                {
                    progress = list.Substring(offset, j - offset);
                    offset = j + 1;
                    break;
                }
            }

            // Any empty field, as in "A,,B,40,0000;", rejects this record and stops the whole list
            // before the sort.
            if (
                !string.IsNullOrEmpty(color) &&
                !string.IsNullOrEmpty(name) &&
                !string.IsNullOrEmpty(score) &&
                !string.IsNullOrEmpty(school) &&
                !string.IsNullOrEmpty(progress)
            )
            {
                // Mind the argument order: score comes before school here, unlike in the text.
                Backend.teams[i] = new Team(name, color, score, school, progress);

                Transform t = ((GameObject)Instantiate(elementPrefab)).transform;
                t.parent = listParent;
                // This x cancels the parent's own x offset; y is set later by SortListOfTeams.
                t.localPosition = new Vector3(-listParent.localPosition.x, 0, 0);
                t.localScale = Vector3.one;

                elements[i] = t.gameObject.GetComponent<ScorePrefab>();

                UISprite sprite = t.gameObject.GetComponent<UISprite>();
                // Both side anchors point at this panel with zero offset, so each row spans the
                // panel's width; ResetAnchors applies the change.
                sprite.rightAnchor.target = this.gameObject.transform;
                sprite.leftAnchor.target = this.gameObject.transform;
                sprite.leftAnchor.absolute = 0;
                sprite.rightAnchor.absolute = 0;
                sprite.ResetAnchors();

            }
            else
            {
                Debug.Log("ERROR! Teams list is invalid!");
                return;
            }
        }

        // The first sort after a new list is always by score, so rankingList is filled before any
        // name or school sort reads it.
        SortListOfTeams(0);
    }

    /// <summary>
    /// Selection sort on a copy: for each position, it scans the teams not yet taken, picks the
    /// best one and nulls it in the copy. That takes n squared steps and leaves Backend.teams in
    /// its original order.
    /// </summary>
    public void SortListOfTeams(int pattern)
    {
        sortingPattern = pattern;
        Team[] tempList = new Team[Backend.teams.Length];

        System.Array.Copy(
                        Backend.teams, tempList, Backend.teams.Length
                        );

        string compare = "ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ";
        // Starts at -1 so any score of 0 or more wins the first comparison.
        int comparePoints = -1;

        int topTeam = 0;

        for (int i = 0; i < tempList.Length; i++)
        {
            switch (pattern)
            {
                case 0: // SORT BY SCORE
                    comparePoints = -1;
                    for (int j = 0; j < tempList.Length; j++)
                    {
                        if (tempList[j] != null)
                        {
                            // <= lets a later team with an equal score replace the earlier one, so
                            // ties put the higher index first.
                            if (comparePoints <= tempList[j].score)
                            {
                                topTeam = j;
                                comparePoints = tempList[j].score;
                            }
                        }
                    }
                    sortedList[i] = topTeam;
                    tempList[topTeam] = null;
                    break;
                case 1: // SORT BY NAME
                    compare = "ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ";
                    for (int j = 0; j < tempList.Length; j++)
                    {
                        if (tempList[j] != null)
                        {
                            // Compare(compare, name) >= 0 keeps the alphabetically smallest name
                            // found so far, with ties again going to the later index; the run of
                            // Z's is the starting value to beat.
                            if (string.Compare(compare, tempList[j].name) >= 0)
                            {
                                topTeam = j;
                                compare = tempList[j].name;
                            }
                        }
                    }
                    sortedList[i] = topTeam;
                    tempList[topTeam] = null;
                    break;
                case 2: // SORT BY SCHOOL
                    compare = "ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ";
                    for (int j = 0; j < tempList.Length; j++)
                    {
                        if (tempList[j] != null)
                        {
                            if (string.Compare(compare, tempList[j].school) >= 0)
                            {
                                topTeam = j;
                                compare = tempList[j].school;
                            }
                        }
                    }
                    sortedList[i] = topTeam;
                    tempList[topTeam] = null;
                    break;
            }
        }

        if (sortingPattern == 0)
        {
            // Inverts sortedList: if it is {2, 0, 1}, team 2 gets rank 0, team 0 rank 1 and team 1
            // rank 2. Name and school sorts skip this, so their rows keep the score ranks.
            rankingList = new int[sortedList.Length];

            for (int i = 0; i < rankingList.Length; i++)
            {
                rankingList[sortedList[i]] = i;
            }
        }



        // Row i shows team sortedList[i] with its 1-based score rank and sits 120 units below row
        // i-1.
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].id = sortedList[i];
            elements[i].ranking = rankingList[sortedList[i]] + 1;
            elements[i].SetUp();
            elements[i].transform.localPosition = new Vector3(elements[i].transform.localPosition.x, (i * 120) * (-1), 0);
        }

    }


}

/*
 * Turns scanned codes into changes of a team's 24-character progress string, uploads each change
 * and draws the quest list from that string. QuestUpdate maps a code to a quest index and a value.
 * UpdateString then checks that quest's current character, rewrites it through ReplaceAtIndex,
 * starts UploadProgress and returns the message to show. Enable and SetStatus read the same
 * string, Backend.team.progress, to set each QuestElement's look. UpdateString records
 * progressBeforeScan before it changes anything, so the upload it starts knows what to restore if
 * it fails.
 */
using UnityEngine;
using System.Collections;

public class PanelQuests : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other code can reach the panel; it holds whichever instance woke last.
    /// </summary>
    public static PanelQuests instance;

    /// <summary>
    /// One element per progress character, indexed the same way: 0 to 17 are main quests and 18 to
    /// 23 are extra quests.
    /// </summary>
    public QuestElement[] elements;

    /// <summary>
    /// Indexed by quest number, 0 to 23, and read by GetQuestName.
    /// </summary>
    public string[] questNames = new string[24];
    /// <summary>
    /// Three texts per quest, one for each result from 1 to 3, read by GetQuestFeedback; 72 is 24
    /// quests times three.
    /// </summary>
    public string[] questFeedback = new string[72];

    // The progress before the latest scan; its upload puts it back if it fails.
    private string progressBeforeScan;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Locks every element first, then unlocks quests in groups of three. Quests 0 to 2 are always
    /// shown. Each later group is shown only when every quest in the group just before it has a
    /// character other than '0', that is, signed up or finished. For example, a string starting
    /// "900" leaves 3 to 5 locked, because quests 1 and 2 are '0'. A group checks only the group
    /// right before it, not the whole chain. Extra quests 18 to 23 always go through SetStatus,
    /// which decides for them.
    /// </summary>
    public void Enable()
    {
        foreach (QuestElement c in elements)
        {
            c.Locked();
        }


        // With no team, every element stays locked.
        if (Backend.team != null)
        {

            // A string of any other length is not read at all, so the indexes up to 23 below stay
            // in range.
            if (Backend.team.progress.Length == 24)
            {
                SetStatus(0, false);
                SetStatus(1, false);
                SetStatus(2, false);

                if (
                    Backend.team.progress[0] != '0' &&
                    Backend.team.progress[1] != '0' &&
                    Backend.team.progress[2] != '0'
                    )
                {
                    SetStatus(3, false);
                    SetStatus(4, false);
                    SetStatus(5, false);
                }

                if (
                    Backend.team.progress[3] != '0' &&
                    Backend.team.progress[4] != '0' &&
                    Backend.team.progress[5] != '0'
                    )
                {
                    SetStatus(6, false);
                    SetStatus(7, false);
                    SetStatus(8, false);
                }

                if (
                    Backend.team.progress[6] != '0' &&
                    Backend.team.progress[7] != '0' &&
                    Backend.team.progress[8] != '0'
                    )
                {
                    SetStatus(9, false);
                    SetStatus(10, false);
                    SetStatus(11, false);
                }

                if (
                    Backend.team.progress[9] != '0' &&
                    Backend.team.progress[10] != '0' &&
                    Backend.team.progress[11] != '0'
                    )
                {
                    SetStatus(12, false);
                    SetStatus(13, false);
                    SetStatus(14, false);
                }

                if (
                    Backend.team.progress[12] != '0' &&
                    Backend.team.progress[13] != '0' &&
                    Backend.team.progress[14] != '0'
                    )
                {
                    SetStatus(15, false);
                    SetStatus(16, false);
                    SetStatus(17, false);
                }

                // Extra quests take the isExtraQuest path, where only '1' and '9' change the
                // locked look.
                SetStatus(18, true);
                SetStatus(19, true);
                SetStatus(20, true);
                SetStatus(21, true);
                SetStatus(22, true);
                SetStatus(23, true);

            }
        }
    }


    /// <summary>
    /// Maps one progress character to its element's look. For main quests, '1' to '6' are stored
    /// results passed on to Complete, '8' means checked in late and '9' means checked in. Anything
    /// else, '0' and '7' included, shows the quest unlocked. For extra quests, '1' is done, '9' is
    /// unlocked and every other character keeps the quest locked. It reads Backend.team directly,
    /// so it needs a team and an id below the string's length.
    /// </summary>
    public void SetStatus(int id, bool isExtraQuest = false)
    {
        if (isExtraQuest)
        {
            if (Backend.team.progress[id] == '1')
            {
                elements[id].Complete('1', true);
            }
            else if (Backend.team.progress[id] == '9')
            {
                elements[id].UnLocked();
            }
            else
            {
                elements[id].Locked();
            }

        }
        else {
            switch (Backend.team.progress[id])
            {
                case '1':
                    elements[id].Complete('1');
                    break;
                case '2':
                    elements[id].Complete('2');
                    break;
                case '3':
                    elements[id].Complete('3');
                    break;
                case '4':
                    elements[id].Complete('4');
                    break;
                case '5':
                    elements[id].Complete('5');
                    break;
                case '6':
                    elements[id].Complete('6');
                    break;
                case '8':
                    elements[id].CheckedInLate();
                    break;
                case '9':
                    elements[id].CheckedIn();
                    break;
                default:
                    elements[id].UnLocked();
                    break;
            }
        }
    }

    /// <summary>
    /// Applies one scan to a quest and returns the text to show. Quests 18 to 23 ignore value and
    /// can only go from '9' to '1'. For quests 0 to 17, values 1 to 3 are results and 8 and 9 are
    /// late and on-time sign-ups. Values 4 to 7 match no branch and reach the generic error at the
    /// end. Each branch that changes the string starts one upload.
    /// </summary>
    public string UpdateString(int quest, int value)
    {
        Debug.Log("[Quest: " + quest + " Value: " + value + " ]");
        // Saved before any change, so the upload started below can roll back to it. A later scan
        // overwrites it, and UploadProgress uses that to tell whether a newer scan has happened.
        progressBeforeScan = Backend.team.progress;

        if (quest > 17)
        {

            // Only an unlocked extra quest can be completed; it becomes '1', the character
            // SetStatus shows as done.
            if (Backend.team.progress[quest] == '9')
            {

                ReplaceAtIndex(quest, '1');

                StartCoroutine(UploadProgress(Backend.team.progress));

                return GetQuestName(quest) + "\n\nTillykke! I har gennemført quest'en og udløst et lille ekstra element til huset!";
            }
            else if (Backend.team.progress[quest] == '1')
            {
                return GetQuestName(quest) + "\n\nI har allerede fået point for denne sidequest.";
            }
            else
            {
                return GetQuestName(quest) + "\n\nI har endnu ikke lukket op for denne sidequest.";
            }


        }
        else
        {
            // Values 1 to 3 are results; they count only after a sign-up, shown by '9' or '8'.
            if (value < 4)
            {
                if (Backend.team.progress[quest] == '9')
                {
                    // On-time sign-ups store twice the result, so 1, 2 and 3 become '2', '4' and
                    // '6'; the first character of the number's text is the digit stored.
                    ReplaceAtIndex(quest, ("" + value * 2)[0]);

                    // Finishing certain quests also unlocks an extra quest: 10 opens 19, 13 opens
                    // 20 and 2 opens 21, while 4 opens 22 only with the top result 3. Each of
                    // these also sets notification timer 1 to 4 to 120 and sends the upload with
                    // questid 2 to 5 instead of 0.
                    if (quest == 10)
                    {
                        ReplaceAtIndex(19, '9');
                        NotificationManager.instance.SetTimer(1, 120);
                        StartCoroutine(UploadProgress(Backend.team.progress, 2));
                    }
                    else if (quest == 13)
                    {
                        ReplaceAtIndex(20, '9');
                        NotificationManager.instance.SetTimer(2, 120);
                        StartCoroutine(UploadProgress(Backend.team.progress, 3));
                    }
                    else if (quest == 2)
                    {
                        ReplaceAtIndex(21, '9');
                        NotificationManager.instance.SetTimer(3, 120);
                        StartCoroutine(UploadProgress(Backend.team.progress, 4));
                    }
                    else if (quest == 4 && value == 3)
                    {
                        ReplaceAtIndex(22, '9');
                        NotificationManager.instance.SetTimer(4, 120);
                        StartCoroutine(UploadProgress(Backend.team.progress, 5));
                    }
                    else
                    {
                        // Every other finished quest uploads with the default questid 0.
                        StartCoroutine(UploadProgress(Backend.team.progress));
                    }

                    return GetQuestName(quest) + "\n\n" + GetQuestFeedback(quest, value);

                }
                else if (Backend.team.progress[quest] == '8')
                {
                    // Late sign-ups store twice the result minus one, so 1, 2 and 3 become '1',
                    // '3' and '5', always one below the on-time character.
                    ReplaceAtIndex(quest, ("" + (value * 2 - 1))[0]);

                    // Same extra-quest unlocks, timers and questids as in the on-time branch
                    // above.
                    if (quest == 10)
                    {
                        ReplaceAtIndex(19, '9');
                        NotificationManager.instance.SetTimer(1, 120);
                        StartCoroutine(UploadProgress(Backend.team.progress, 2));
                    }
                    else if (quest == 13)
                    {
                        ReplaceAtIndex(20, '9');
                        NotificationManager.instance.SetTimer(2, 120);
                        StartCoroutine(UploadProgress(Backend.team.progress, 3));
                    }
                    else if (quest == 2)
                    {
                        ReplaceAtIndex(21, '9');
                        NotificationManager.instance.SetTimer(3, 120);
                        StartCoroutine(UploadProgress(Backend.team.progress, 4));
                    }
                    else if (quest == 4 && value == 3)
                    {
                        ReplaceAtIndex(22, '9');
                        NotificationManager.instance.SetTimer(4, 120);
                        StartCoroutine(UploadProgress(Backend.team.progress, 5));
                    }
                    else
                    {
                        StartCoroutine(UploadProgress(Backend.team.progress));
                    }

                    return GetQuestName(quest) + "\n\n" + GetQuestFeedback(quest, value);
                }
                else if (Backend.team.progress[quest] == '0')
                {
                    // '0' means the team never signed up, so no result can be recorded.
                    return "FEJL \n\nJeres team er ikke tilmeldt denne quest: " +  GetQuestName(quest);
                }
                else
                {
                    // Any other character, such as a result already stored as '1' to '6', refuses
                    // the scan.
                    return "FEJL \n\nJeres team har allerede fået point for denne quest: " + GetQuestName(quest);
                }
            }
            else
            {
                // Values 8 and 9 are sign-ups and are accepted only while the quest is still '0'.
                if (value > 7)
                {
                    if (Backend.team.progress[quest] == '0')
                    {

                        string text = "";

                        // The value itself is stored as the character, so 9 becomes '9' (checked
                        // in) and 8 becomes '8' (checked in late), as SetStatus shows them.
                        if (value == 9)
                        {
                            ReplaceAtIndex(quest, '9');
                            text = GetQuestName(quest) + "\n\n" + "Jeres hold er blevet tilmeldt questen. Held og lykke med opgaven.";

                        }
                        else if (value == 8)
                        {
                            ReplaceAtIndex(quest, '8');
                            text = GetQuestName(quest) + "\n\n" + "Jeres hold er blevet tilmeldt questen forsent. Questen vil derfor give færre point at fuldføre.";
                        }


                        // Signing up for any of quests 6, 7 or 8 also unlocks extra quest 18, sets
                        // timer 0 to 4800 and uploads with questid 1.
                        if (quest == 6 || quest == 7 || quest == 8)
                        {
                            ReplaceAtIndex(18, '9');
                            NotificationManager.instance.SetTimer(0, 4800);
                            StartCoroutine(UploadProgress(Backend.team.progress, 1));

                        }
                        else
                        {
                            StartCoroutine(UploadProgress(Backend.team.progress));
                        }



                        return text;
                    }
                    else if (Backend.team.progress[quest] == '8' || Backend.team.progress[quest] == '9')
                    {
                        // '8' or '9' already there means the team has signed up, on time or late.
                        return "FEJL \n\nJeres Team har allerede tilmeldt sig denne quest: " + GetQuestName(quest);
                    }
                    else
                    {
                        // The remaining characters are stored results.
                        return "FEJL \n\nJeres Team har allerede fuldført denne quest: " + GetQuestName(quest);
                    }

                }
            }
        }


        // Reached for main quests with values 4 to 7; the message carries quest and value to help
        // trace the scan.
        return "FEJL \n\nDer er sket en fejl. Prøv igen eller spørg din vejleder til råd. \n\n[Quest: " + quest + " Value: " + value + " ]";
    }

    /// <summary>
    /// Plain lookup; an id outside questNames throws IndexOutOfRangeException.
    /// </summary>
    public string GetQuestName(int id)
    {

        return questNames[id];
    }

    /// <summary>
    /// Three entries per quest in order of result, so quest 4 with score 2 reads index 4*3 + 1 =
    /// 13. Score must be 1 to 3, the values UpdateString passes here.
    /// </summary>
    public string GetQuestFeedback(int id, int score)
    {

        return questFeedback[(id * 3) + (score - 1)];
    }



    /// <summary>
    /// C# strings can't be changed in place. The string is copied into a StringBuilder, one
    /// character is set, and the new string is stored back as Backend.team.progress. i must be
    /// below the string's length.
    /// </summary>
    public void ReplaceAtIndex(int i, char value)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(
            Backend.team.progress);
        sb[i] = value;
        Backend.team.progress = sb.ToString();
    }



    /// <summary>
    /// Sends the given progress for the current team and waits for the reply. progress holds the
    /// string as it was when the upload started, because ReplaceAtIndex stores a new string instead
    /// of changing the old one. id is 0 for plain updates and 1 to 5 for updates that also unlocked
    /// an extra quest. The token is Token.Md5Sum of the team id.
    /// </summary>
    public IEnumerator UploadProgress(string progress, int id = 0)
    {
        WWWForm form = new WWWForm();
        form.AddField("teamid", Backend.team.id);
        form.AddField("score", progress);
        form.AddField("questid", id);
        form.AddField("token", Token.Md5Sum(Backend.team.id));

        WWW uploadRequest = new WWW("http://game.example/app/editstring.aspx", form);

        Debug.Log("Updating Quest String with " + Backend.team.progress);
        // Read before yielding: while the request is in flight, a later UpdateString can overwrite
        // progressBeforeScan, and comparing the two afterwards shows whether that happened.
        string previous = progressBeforeScan;

        // The coroutine resumes on a later frame once the request is done, with error or text
        // filled in.
        yield return uploadRequest;


        if (!string.IsNullOrEmpty(uploadRequest.error))
        {
            Debug.Log(uploadRequest.error);
            EtceteraAndroid.showAlert("Hovsa...",
                                          "Survival Skills kunne ikke få adgang til instagram. Tjek om du har internet og prøv igen.",
                                          "Ok!");
            // Unless a later scan has changed it since, the progress goes back to what the server has.
            if (Backend.team.progress == progress)
            {
                Backend.team.progress = previous;
            }
        }
        else
        {
            // An older upload that finishes after a later scan leaves that scan's progress alone.
            if (previous == progressBeforeScan)
            {
                Backend.team.progress = progress;
            }
            Debug.Log(uploadRequest.text);
        }
    }






    /// <summary>
    /// Maps a scanned code to a quest and a value by exact, case-sensitive match. Quests 0 to 17
    /// each have three result codes with values 1 to 3 and two sign-up codes with values 8 and 9.
    /// Quests 18 to 23 each have one code with value 1.
    /// </summary>
    public string QuestUpdate(string code)
    {
        switch (code)
        {
            case "EUDQhgd657":
                return UpdateString(0, 1);
            case "EUDQrft945":
                return UpdateString(0, 2);
            case "EUDQnnb771":
                return UpdateString(0, 3);

            case "EUDQpmd591":
                return UpdateString(1, 1);
            case "EUDQkju479":
                return UpdateString(1, 2);
            case "EUDQowr821":
                return UpdateString(1, 3);

            case "EUDQqty524":
                return UpdateString(2, 1);
            case "EUDQdfp681":
                return UpdateString(2, 2);
            case "EUDQdcp537":
                return UpdateString(2, 3);

            case "EUDQsgu328":
                return UpdateString(3, 1);
            case "EUDQswi593":
                return UpdateString(3, 2);
            case "EUDQxyo691":
                return UpdateString(3, 3);

            case "EUDQhpq872":
                return UpdateString(4, 1);
            case "EUDQmsy257":
                return UpdateString(4, 2);
            case "EUDQnie738":
                return UpdateString(4, 3);

            case "EUDQvhs387":
                return UpdateString(5, 1);
            case "EUDQlrf195":
                return UpdateString(5, 2);
            case "EUDQgki439":
                return UpdateString(5, 3);

            case "EUDQcgj284":
                return UpdateString(6, 1);
            case "EUDQlfr539":
                return UpdateString(6, 2);
            case "EUDQldr734":
                return UpdateString(6, 3);

            case "EUDQdju681":
                return UpdateString(7, 1);
            case "EUDQbea297":
                return UpdateString(7, 2);
            case "EUDQzji469":
                return UpdateString(7, 3);

            case "EUDQaho439":
                return UpdateString(8, 1);
            case "EUDQfyu167":
                return UpdateString(8, 2);
            case "EUDQgkq249":
                return UpdateString(8, 3);

            case "EUDQvla934":
                return UpdateString(9, 1);
            case "EUDQhds868":
                return UpdateString(9, 2);
            case "EUDQfeo497":
                return UpdateString(9, 3);

            case "EUDQjwx521":
                return UpdateString(10, 1);
            case "EUDQdyw612":
                return UpdateString(10, 2);
            case "EUDQlpy861":
                return UpdateString(10, 3);

            case "EUDQshj377":
                return UpdateString(11, 1);
            case "EUDQlpq593":
                return UpdateString(11, 2);
            case "EUDQugd692":
                return UpdateString(11, 3);

            case "EUDQmbi188":
                return UpdateString(12, 1);
            case "EUDQlhu892":
                return UpdateString(12, 2);
            case "EUDQguq543":
                return UpdateString(12, 3);

            case "EUDQcfi942":
                return UpdateString(13, 1);
            case "EUDQhua237":
                return UpdateString(13, 2);
            case "EUDQsgp648":
                return UpdateString(13, 3);

            case "EUDQfpt394":
                return UpdateString(14, 1);
            case "EUDQvcg291":
                return UpdateString(14, 2);
            case "EUDQdip438":
                return UpdateString(14, 3);

            case "EUDQdzt841":
                return UpdateString(15, 1);
            case "EUDQkap593":
                return UpdateString(15, 2);
            case "EUDQhqt961":
                return UpdateString(15, 3);

            case "EUDQuri761":
                return UpdateString(16, 1);
            case "EUDQgbr619":
                return UpdateString(16, 2);
            case "EUDQaru258":
                return UpdateString(16, 3);

            case "EUDQvbo486":
                return UpdateString(17, 1);
            case "EUDQdey429":
                return UpdateString(17, 2);
            case "EUDQjrq743":
                return UpdateString(17, 3);

            // Extra quests have one code each; UpdateString ignores the value for them.
            case "EUDQguw391":
                return UpdateString(18, 1);

            case "EUDQzto897":
                return UpdateString(19, 1);

            case "EUDQshy679":
                return UpdateString(20, 1);

            case "EUDQjur158":
                return UpdateString(21, 1);

            case "EUDQgwi482":
                return UpdateString(22, 1);

            case "EUDQkrf692":
                return UpdateString(23, 1);





            // Sign-up codes: value 8 is a late sign-up and 9 an on-time one.
            case "EUDQmku651":
                return UpdateString(0, 8);
            case "EUDQsey483":
                return UpdateString(0, 9);


            case "EUDQwht279":
                return UpdateString(1, 8);
            case "EUDQdse831":
                return UpdateString(1, 9);


            case "EUDQefh198":
                return UpdateString(2, 8);
            case "EUDQkoa842":
                return UpdateString(2, 9);


            case "EUDQwpc294":
                return UpdateString(3, 8);
            case "EUDQgjo678":
                return UpdateString(3, 9);


            case "EUDQxid276":
                return UpdateString(4, 8);
            case "EUDQsjy493":
                return UpdateString(4, 9);


            case "EUDQrbn248":
                return UpdateString(5, 8);
            case "EUDQsby147":
                return UpdateString(5, 9);


            case "EUDQzlr582":
                return UpdateString(6, 8);
            case "EUDQdir561":
                return UpdateString(6, 9);


            case "EUDQjqa135":
                return UpdateString(7, 8);
            case "EUDQutd843":
                return UpdateString(7, 9);


            case "EUDQzsi941":
                return UpdateString(8, 8);
            case "EUDQbxd347":
                return UpdateString(8, 9);


            case "EUDQfaj972":
                return UpdateString(9, 8);
            case "EUDQhow149":
                return UpdateString(9, 9);


            case "EUDQcni853":
                return UpdateString(10, 8);
            case "EUDQlux359":
                return UpdateString(10, 9);


            case "EUDQptf258":
                return UpdateString(11, 8);
            case "EUDQmug416":
                return UpdateString(11, 9);


            case "EUDQsvi518":
                return UpdateString(12, 8);
            case "EUDQeoc764":
                return UpdateString(12, 9);


            case "EUDQebsj861":
                return UpdateString(13, 8);
            case "EUDQihx413":
                return UpdateString(13, 9);


            case "EUDQpdw285":
                return UpdateString(14, 8);
            case "EUDQsro843":
                return UpdateString(14, 9);

            case "EUDQmzu625":
                return UpdateString(15, 8);
            case "EUDQpza482":
                return UpdateString(15, 9);


            case "EUDQclo725":
                return UpdateString(16, 8);
            case "EUDQsgx951":
                return UpdateString(16, 9);


            case "EUDQiwb183":
                return UpdateString(17, 8);
            case "EUDQyjs382":
                return UpdateString(17, 9);
        }
        // Unknown codes fall out of the switch here without touching progress or the server.
        return "FEJL KODE \n\nDen kode du har scannet er ikke en del af Survival Skills spillet!";
    }
}

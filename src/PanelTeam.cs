/*
 * Shows the current team's card once its validation succeeds. If there is no team, or validation
 * failed or errored, it shows the no-team view instead. Enable starts a check, and Update polls
 * Backend.team.validation every frame until the result settles; after that, a new check starts
 * every 10 seconds.
 */
using UnityEngine;

public class PanelTeam : MonoBehaviour
{
    public static PanelTeam instance;

    // ON
    public GameObject teamActive;
    public UILabel lbTeam;
    public UILabel lbSchool;
    public UILabel lbScore;
    public UILabel lbProgress;
    public UISprite familieColor;
    public UIProgressBar familieProgress;

    // OFF
    public GameObject teamDeactive;

    private bool validating;

    /// <summary>
    /// The Time.time at which the next check starts while not validating.
    /// </summary>
    private float validateTimer = 10;

    private void Awake()
    {
        instance = this;
    }

    public void Enable()
    {
        validating = true;
        validateTimer = Time.time + 10;
    }

    /// <summary>
    /// While the result is still pending, validating stays true and this block repeats each frame.
    /// </summary>
    private void Update()
    {
        if (validating)
        {
            EtceteraAndroid.hideProgressDialog();

            if (Backend.team != null)
            {
                if (Backend.team.validation == State.Progress.Success)
                {
                    teamActive.SetActive(true);
                    teamDeactive.SetActive(false);
                    validating = false;

                    lbTeam.text = Backend.team.name.ToUpper();
                    lbSchool.text = Backend.team.school + " // " + Backend.team.city;
                    lbScore.text = Backend.team.score + ",- kr";
                    // completion is a percentage: 42.3 shows as "43 %" and fills the bar to 0.423.
                    lbProgress.text = Mathf.CeilToInt(Backend.team.completion) + " %";

                    familieColor.color = Backend.team.color;
                    familieProgress.value = Backend.team.completion*0.01f;
                }

                if (Backend.team.validation == State.Progress.Failed || Backend.team.validation == State.Progress.Error)
                {
                    teamActive.SetActive(false);
                    teamDeactive.SetActive(true);
                    validating = false;
                }
            }

            // Also covers a missing team, which the block above skips.
            if (Backend.team == null || Backend.team.validation == State.Progress.Failed || Backend.team.validation == State.Progress.Error)
            {
                teamActive.SetActive(false);
                teamDeactive.SetActive(true);
                validating = false;
            }

        }
        else if (Time.time > validateTimer)
        {
            validating = true;
            validateTimer = Time.time + 10;
            EtceteraAndroid.hideProgressDialog();
        }
    }
}

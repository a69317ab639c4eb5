/*
 * Shows the reward window for the first daily-goal group. Each time it is enabled it refreshes
 * goals through the DailyGoalsManager singleton and closes itself if the manager is not
 * initialized. Otherwise it reads the group's collected flag and total reward, then sets the
 * collect button. Collecting pays out through the manager, plays a sparkle and a coin count-down
 * tween, and closes the window three seconds later. Update refreshes the countdown label every
 * twentieth frame.
 */
using UnityEngine;
using System;
using System.Collections;

public class DailyGoalsWindow : MonoBehaviour
{
    public UILabel collectButtonLabel;
    public UILabel collectButtonLabelAmount;
    public UILabel timerLabel;

    public UIButton collectButton;

    public GameObject waitingGroup;

    private DailyGoalsManager DGManager;
    /// <summary>
    /// Starts from the manager's RewardCollected(0) on enable and is set true locally after a
    /// payout, so the button flips to "collected" without asking the manager again.
    /// </summary>
    private bool collected;

    public ParticleSystem coinSystem;
    public ParticleSystem flashSparkle;

    public AudioClip goalCheckedOffSound;
    public AudioClip goalColllectedSound;

    [SerializeField]
    private StatViewReplicator statView;

    //Timer Variables

    private int currentFrame;
    /// <summary>
    /// Must be nonzero, since Update takes the frame count modulo this value.
    /// </summary>
    private int frameSkipper = 20;

    /// <summary>
    /// The tween in CollectEffect addresses this property by the string "creditAnimValue", so that
    /// string and this name must stay identical.
    /// </summary>
    public int creditAnimValue
    {
        get;
        set;
    }

    private void OnEnable()
    {
        // Every other method reads DGManager, so none of them may run before OnEnable has assigned
        // it.
        DGManager = MonoSingletonSelfGenerating<DailyGoalsManager>.Instance;
        DGManager.RefreshDailyGoals();

        // The return skips the label setup, which would otherwise read goal data the manager has
        // not prepared.
        if (!DGManager.isInitialized)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        collected = DGManager.RewardCollected(0);
        collectButtonLabelAmount.text = DGManager.TotalReward(0).ToString(Game.numberFormatInt);

        collectButtonCheck();
    }


    /// <summary>
    /// Returns whether all goals of group 0 are done and sets the button as it goes. For example, 2
    /// of 3 goals gives "continue", enabled; a click then only closes the window through
    /// collectReward's else branch.
    /// </summary>
    private bool collectButtonCheck()
    {
        int checkcount = DGManager.completedGoals(0);

        // The first group's goals count as complete when its 3 goals are; fewer leave the button
        // on "continue".
        bool allGoalsComplete = checkcount == DailyGoalsManager.NUM_TIERS_IN_GROUP;

        if (this.collected)
        {
            this.collectButtonLabel.text = Localization.Localize("collected", string.Empty);

            this.collectButton.isEnabled = false;
        }
        else if (!this.collected && allGoalsComplete)
        {
            this.collectButtonLabel.text = Localization.Localize("collect_lower", string.Empty);

            this.collectButton.isEnabled = true;
        }
        else if (!this.collected && !allGoalsComplete)
        {
            this.collectButtonLabel.text = Localization.Localize("continue", string.Empty);

            this.collectButton.isEnabled = true;
        }


        if (checkcount > 0)
        {
            // Cancelling first keeps at most one pending sound, even though collectReward calls
            // this method twice.
            CancelInvoke("PlayGoalCompleteSound");
            Invoke("PlayGoalCompleteSound", 1.4f);
        }

        return allGoalsComplete;
    }

    private void OnDisable()
    {
        // Stops a scheduled check-off sound from playing after the window is hidden.
        CancelInvoke("PlayGoalCompleteSound");
    }

    private void PlayGoalCompleteSound()
    {
        SoundManager.PlaySFX(this.goalCheckedOffSound, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0.0f, 1f);
    }

    /// <summary>
    /// Pays out only when nothing was collected yet and every goal is complete; any other click
    /// just closes the window. collected is set before the second collectButtonCheck so the label
    /// switches to "collected" and the button is disabled.
    /// </summary>
    private void collectReward()
    {
        if (!collected && collectButtonCheck())
        {
            statView.SetStatViewActive(true, false);

            DGManager.collectReward(0, 0);
            NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
            collected = true;

            CollectEffect();
            collectButtonCheck();

            // Three seconds outlasts the one-second coin tween, so the count-down finishes before
            // the window closes.
            StartCoroutine(waitForTimeout(3f));
            SoundManager.PlaySFX(this.goalColllectedSound, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0.0f, 1f);
        }
        else
            NGUITools.SetActive(gameObject, false);
    }

    private IEnumerator waitForTimeout(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        NGUITools.SetActive(gameObject, false);
    }

    private void CollectEffect()
    {
        flashSparkle.Play(true);

        // Tweens from the total reward down to 0 over one second. Each update emits one coin and
        // writes the current value into the amount label, so 500 counts down to 0.
        creditAnimValue = Convert.ToInt32(DGManager.TotalReward(0));
        GoTweenConfig cfg = new GoTweenConfig()
            .intProp("creditAnimValue", 0, false)
            .onUpdate(animUpdate => { EmitCoin(creditAnimValue); });

        Go.to(this, 1.0f, cfg);
    }

    private void EmitCoin(int val)
    {
        coinSystem.Emit(1);
        collectButtonLabelAmount.text = val.ToString();
    }

    void Update()
    {
        currentFrame++;
        if (currentFrame % frameSkipper == 0)
        {
            UpdateTimer();
            currentFrame = 0;
        }
    }

    void UpdateTimer()
    {
        TimeSpan timeSpan = DGManager.remainTime();

        // TimeSpan.Hours excludes whole days and is not zero-padded, so 5 h 3 min 9 s reads
        // "5:03:09".
        timerLabel.text = timeSpan.Hours.ToString() + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
    }
}

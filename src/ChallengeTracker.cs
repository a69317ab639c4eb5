/*
 * Keeps the player's challenge tasks as a JSON list in PlayerPrefs, with a saved counter for new
 * ids. Game notifications and the public report methods feed Progress, which advances every
 * matching unfinished task. A task that reaches its goal is clamped, and its own notification is
 * posted carrying the task under "ChallengeTask". Every change is saved at once.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class ChallengeTracker : MonoSingletonSelfGenerating<ChallengeTracker> {
    private const string TASKS_KEY = "challenge_tracker_tasks";
    private const string NEXT_ID_KEY = "challenge_tracker_next_id";

    private List<ChallengeTask> tasks;

    // Loaded on first use, so the tracker works whether it was placed in a scene or generated.
    private List<ChallengeTask> Tasks {
        get {
            if (tasks == null) {
                tasks = new List<ChallengeTask>();
                // A missing key reads as an empty list; a saved value that is not a JSON array
                // leaves the list empty.
                List<object> saved = Json.Deserialize(PlayerPrefs.GetString(TASKS_KEY, "[]")) as List<object>;
                if (saved != null) {
                    foreach (object entry in saved)
                        tasks.Add(new ChallengeTask((Dictionary<string, object>)entry));
                }
                // Runs only on the first load, so each tracker registers its observers once.
                NotificationCenter.DefaultCenter.AddObserver(this, "OnSpinEnded");
                NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelUp");
                NotificationCenter.DefaultCenter.AddObserver(this, "OnBonusCollected");
            }
            return tasks;
        }
    }

    // Every caller asks for a persistent task that notifies on completion.
    public int addChallenge(ChallengeType type, string notificationName, decimal goalCount, decimal amount, string machine, bool persistent, bool notifyOnComplete) {
        // Ids start at 1 and the counter only grows, so an id is never reused, even after removal.
        int id = PlayerPrefs.GetInt(NEXT_ID_KEY, 1);
        PlayerPrefs.SetInt(NEXT_ID_KEY, id + 1);
        Tasks.Add(new ChallengeTask(id, type, notificationName, goalCount, amount, machine));
        Save();
        return id;
    }

    public ChallengeTask getChallenge(int id) {
        return Tasks.Find(t => t.id == id);
    }

    public void removeChallenge(int id) {
        Tasks.RemoveAll(t => t.id == id);
        Save();
    }

    public void debugMakeComplete(int id) {
        ChallengeTask task = getChallenge(id);
        // Unknown or already finished tasks are left alone, so no second notification is posted.
        if (task == null || task.isComplete())
            return;
        Complete(task);
        Save();
    }

    public void PlacedInTournament(int place) {
        Progress(ChallengeType.PlaceInTournament, place, null);
    }

    public void EmailAdded() {
        Progress(ChallengeType.RecordEmailAdded, 1, null);
    }

    public void SharedToTwitter() {
        Progress(ChallengeType.ShareToTwitter, 1, null);
    }

    public void SilverDailyGoalsCompleted() {
        Progress(ChallengeType.CompleteSilverDailyGoals, 1, null);
    }

    private void OnSpinEnded() {
        string machine = LevelManager.currentLevelName;
        Progress(ChallengeType.Spin, 1, machine);
        Progress(ChallengeType.SpinOnMachine, 1, machine);
        // BetAboveAmount receives the current play price; with no machine loaded, only the two
        // spin counts advance.
        if (SlotsEngine.Instance.machine != null)
            Progress(ChallengeType.BetAboveAmount, SlotsEngine.Instance.machine.currentPlayPrice, machine);
    }

    private void OnLevelUp() {
        Progress(ChallengeType.LevelUp, 1, null);
    }

    private void OnBonusCollected() {
        Progress(ChallengeType.CollectLoginBonus, 1, null);
    }

    private void Progress(ChallengeType type, decimal value, string machine) {
        bool changed = false;
        // Walks a copy, so a listener that adds or removes tasks during a completion notification
        // does not change the list being iterated.
        foreach (ChallengeTask task in Tasks.ToArray()) {
            if (task.type != type || task.isComplete() || !task.Counts(value, machine))
                continue;
            // Threshold tasks add one per qualifying event; others add the value, so bets of 400
            // and 600 finish a task with goalCount 1000 and no threshold.
            task.progress += task.amount > 0 ? 1 : value;
            changed = true;
            if (task.isComplete())
                Complete(task);
        }
        if (changed)
            Save();
    }

    private void Complete(ChallengeTask task) {
        // Clamps overshoot so the saved progress equals the goal exactly.
        task.progress = task.goalCount;
        Hashtable data = new Hashtable();
        data["ChallengeTask"] = task;
        NotificationCenter.DefaultCenter.PostNotification(this, task.notificationName, data);
    }

    /// <summary>
    /// Rewrites the whole list each time and flushes PlayerPrefs.
    /// </summary>
    private void Save() {
        List<object> saved = new List<object>();
        foreach (ChallengeTask task in Tasks)
            saved.Add(task.Serialize());
        PlayerPrefs.SetString(TASKS_KEY, Json.Serialize(saved));
        PlayerPrefs.Save();
    }
}

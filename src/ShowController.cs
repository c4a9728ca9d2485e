/*
 * Mirrors the show state from the messaging server into scriptable variables that other components
 * read, such as whether the show is live and display quality settings.
 */
using UnityEngine;
using UnityAtoms;
using UnityAtoms.Renmerel;

public class ShowController : MonoBehaviour
{
    [SerializeField]
    AlretroShowState showState;

    RenmerelMessageSubscriber<AlretroShowState> showStateSubscriber;

    [SerializeField]
    ShowSettingsVariable showSettings;

    [SerializeField]
    BoolVariable isShowLive;

    [SerializeField]
    BoolVariable joinGuideVisible;

    [SerializeField]
    BoolVariable fpsVisible;

    [SerializeField]
    IntVariable quality;

    [SerializeField]
    Vector2Variable resolution;

    void Start()
    {
        // Replaces any inspector value with a fresh object, which the subscriber fills in place on
        // every message because autoSave defaults to true.
        showState = new AlretroShowState();
        showStateSubscriber = new RenmerelMessageSubscriber<AlretroShowState>("show", "state-mode", ref showState);
        showStateSubscriber.SubscribeChanges(OnShowStateChanged);
    }

    void OnDestroy() {
        if (showStateSubscriber != null) {
            showStateSubscriber.Dispose();
        }
    }

    void OnShowStateChanged(AlretroShowState newState) {
        isShowLive.Value = newState.live;
        joinGuideVisible.Value = newState.showTopBar;

        // Quality and resolution are written only when the state carries a value for them;
        // otherwise the current ones are kept.
        if (newState.advancedDisplay == null) {
            return;
        }

        var adv = newState.advancedDisplay;
        int? qual = adv.getQuality();
        if (qual != null) {
            quality.Value = (int)qual;
        }

        Vector2Int? res = adv.getResolution();
        if (res != null) {
            resolution.Value = (Vector2Int)res;
        }

        fpsVisible.Value = adv.showFps;
    }
}

/*
 * Runs a two-tab panel: sound settings under pos1 and broadcast text under pos2, selected by
 * nowState. Show opens the settings tab and ShowBroad the broadcast tab; both go through SetItem,
 * which swaps panels and tab highlights. The settings tab reloads volumes and the music on/off
 * flag from PlayerPrefs on each visit. Slider moves apply background volume at once, btnOk applies
 * it again, and OnActivate starts or stops both audio channels from the CheckOn toggle.
 */
using UnityEngine;
using protoNet;

public class UI_Setting : BaseUI {

    private enum UIState {
        e_none,
        e_setting,
        e_broadcast,
    }
    private UIState nowState;
    /// <summary>
    /// 保存原始的声音大小，在点击重置时，恢复原始大小
    /// </summary>
    private float nowBgVolume = 1.0f;
    private float nowEffVolume = 1.0f;

    // Use this for initialization
    void Start() {

    }

    public override void Show() {
        base.Show();
        this.nowState = UIState.e_setting;
        this.SetItem();
    }

    public void ShowBroad() {
        base.Show();
        this.nowState = UIState.e_broadcast;
        this.SetItem();
    }

    private void SetItem() {
        if (this.nowState == UIState.e_broadcast) {
            this.mTrans.FindChild("pos1").gameObject.SetActive(false);
            this.mTrans.FindChild("pos2").gameObject.SetActive(true);
            this.mTrans.Find("btnSet/bg").gameObject.SetActive(false);
            this.mTrans.Find("btnBroad/bg").gameObject.SetActive(true);
            this.SetText("pos2/lbContent", UI_MailList.mTimeStr + Base.GetLocMsg("UI_Mail_sys5"));
        }
        else {
            this.mTrans.FindChild("pos1").gameObject.SetActive(true);
            this.mTrans.FindChild("pos2").gameObject.SetActive(false);
            this.mTrans.Find("btnSet/bg").gameObject.SetActive(true);
            this.mTrans.Find("btnBroad/bg").gameObject.SetActive(false);

            // PlayerPrefs.GetFloat returns 0 for a key never saved, so before any save the slider
            // starts at 0.
            nowBgVolume = PlayerPrefs.GetFloat("bgVolume");
            nowEffVolume = PlayerPrefs.GetFloat("effVolume");
            Base.Log("nowBgVolume = " + nowBgVolume + ", nowEffVolume = " + nowEffVolume);

            this.mTrans.Find("pos1/Slider1").GetComponent<UISlider>().value = nowBgVolume;
            this.SetSound();
        }
    }

    private void SetSound() {
        if (this.mTrans == null) {
            return;
        }
        // GetInt returns 0 for a missing key, so with nothing saved CheckOff is the one checked.
        int isOpen = PlayerPrefs.GetInt("bg_sound");
        if (isOpen == 1) {
            this.mTrans.Find("pos1/CheckOn").GetComponent<UIToggle>().isChecked = true;
        }
        else {
            this.mTrans.Find("pos1/CheckOff").GetComponent<UIToggle>().isChecked = true;
        }
    }

    public override void NClick(string cmd) {
        base.NClick(cmd);
        if (cmd == "btnExit") {
            this.Hide();
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
        else if (cmd == "btnOk") {
            this.Hide();
            DataMng.s_instance.mUI["UI_Main"].Show();
            // nowBgVolume holds the last slider value, so btnOk re-applies what the player chose.
            // btnExit relies on the slider having already applied it.
            MusicMng.s_instance.SetSoundBg(this.nowBgVolume);
        }
        else if (cmd == "btnSet") {
            // Clicking the active tab returns early, so the panel is not rebuilt and volumes are
            // not reloaded from PlayerPrefs.
            if (this.nowState == UIState.e_setting) {
                return;
            }
            this.nowState = UIState.e_setting;
            this.SetItem();
        }
        else if (cmd == "btnBroad") {
            if (this.nowState == UIState.e_broadcast) {
                return;
            }
            this.nowState = UIState.e_broadcast;
            this.SetItem();
        }

    }

    public override void OnSliderChange1() {
        base.OnSliderChange1();
        var slider = this.mTrans.Find("pos1/Slider1").GetComponent<UISlider>();
        // Kept in sync here so btnOk applies the latest slider position.
        this.nowBgVolume = slider.value;
        MusicMng.s_instance.SetSoundBg(slider.value);
        Base.Log("set..." + slider.value);

    }

    public override void OnActivate() {
        base.OnActivate();
        // Only CheckOn is read. Any state where it is not checked stops both music and effects.
        bool isChecked = this.mTrans.Find("pos1/CheckOn").GetComponent<UIToggle>().value;
        if (isChecked) {
            MusicMng.s_instance.OpenBg();
            MusicMng.s_instance.OpenEff();
        }
        else {
            MusicMng.s_instance.StopBg();
            MusicMng.s_instance.StopEff();
        }
    }

}

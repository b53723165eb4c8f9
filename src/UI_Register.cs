using UnityEngine;

/// <summary>
/// Screen with no behaviour beyond BaseUI.
/// </summary>
public class UI_Register : BaseUI {

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}

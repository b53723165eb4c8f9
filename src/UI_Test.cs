/*
 * Test panel: Show logs a marker line, then half a second later invokes the empty SetStart.
 */
using UnityEngine;

public class UI_Test : BaseUI {
    void Start() {
        

    }

    public override void Show() {
        base.Show();
        Base.Log("2222222222222222222222222222222222222222");
        Invoke("SetStart", 0.5f);
    }

    public void SetStart() {
    }
}

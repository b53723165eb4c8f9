/*
 * While isCreate is true, spawns a copy of clone whenever the countdown drops below zero and then
 * resets the countdown to passTime. Because _passTime starts at 0, the first spawn happens on the
 * first frame.
 */
using UnityEngine;

public class Eff_CreateLoop : MonoBehaviour
{
    public GameObject clone;
    public float passTime = 0;
    private float _passTime;
    public bool isCreate = false;

    // Use this for initialization
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
        if (!isCreate) return;

        _passTime -= Time.deltaTime;
        if (_passTime < 0)
        {
            // With passTime 0 the countdown goes negative again on the next frame, so a copy is
            // spawned every frame.
            _passTime = passTime;
            var go = Instantiate(clone) as GameObject;
        }
    }
}

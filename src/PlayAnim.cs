/*
 * Plays the animator state named by animName on enable, then the run state when A is pressed or
 * the idle state when D is pressed.
 */
using UnityEngine;

public class PlayAnim : MonoBehaviour
{
    public string animName;
    public string run;
    public string idle;
    private void OnEnable() {
        GetComponent<Animator>().Play(animName);

    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.A)) {
            GetComponent<Animator>().Play(run); 
        }
        else if (Input.GetKeyDown(KeyCode.D)) {
            GetComponent<Animator>().Play(idle);
        }
    }
}

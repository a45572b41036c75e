/*
 * Moves a character according to its integer type: type 1 walks back and forth along the numbered
 * children of a path, type 2 sits at a point, type 3 stands at a point, and type 4 idles and
 * removes this component after 0.2 s. Types 1 to 3 wait until isloaded is true and the shared
 * target list has entries, then walk to the nearest target and deactivate. The animator integer
 * "animint" picks the clip (0 idle, 1 walk, 2 sit, 3 sit to stand), and playingAnim holds the
 * matching text. The three static target collections are shared by every instance and are read by
 * index together, so they must be filled in matching order before isloaded is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HumanMovement : MonoBehaviour {

    public Animator animator;
    public GameObject path;
    public string playingAnim;
    public GameObject[] checkpoints;
    /// <summary>
    /// Number of checkpoints; the walk turns round at index totalcp - 1.
    /// </summary>
    int totalcp;
    int nextcp;
    float speed;
    /// <summary>
    /// Direction of travel along the checkpoints: true while the index is rising.
    /// </summary>
    bool increment;
    public bool isloaded;
    public int type;
    GameObject target;
    /// <summary>
    /// Shared by all instances; entry i belongs with possibleTargetspos[i] and
    /// possibleTargetsrot[i].
    /// </summary>
    public static List<GameObject> possibleTargets = new List<GameObject>();
    public static Vector3[] possibleTargetspos;
    public static Vector3[] possibleTargetsrot;
    Vector3 targetPos;
    Vector3 targetRot;
    public float init_y;
    public GameObject point;
    /// <summary>
    /// Being static, this holds only the most recently started walking coroutine of any instance.
    /// </summary>
    public static Coroutine traverseCoroutine;
    // Use this for initialization
    void Start() {
        try {
            animator = GetComponent<Animator>();
            animator.speed = 1.5f;
            isloaded = false;
            // Walking speed in units per second, used by both Traverse and MoveTowardsDoor.
            speed = 0.5f;

            if (type == 1) {
                animator.SetInteger("animint", 0);
                playingAnim = "idle";
                WalkingHumanInit();
            } else if (type == 2) {
                animator.SetInteger("animint", 0);
                playingAnim = "idle";
                SittingHumanInit();
            } else if (type == 3) {
                StartCoroutine(IdleHumanInit());
            } else if (type == 4) {
                animator.SetInteger("animint", 0);
                playingAnim = "idle";
                // Only this script is destroyed, so OnDestroy then runs and freezes the animator
                // in its idle pose.
                Destroy(GetComponent<HumanMovement>(), 0.2f);
            }
        } catch (Exception exp) {
            FeatureManager.handleException(exp.StackTrace.ToString());
        }
    }
    /// <summary>
    /// Sets the animator speed to 0, so the character stays frozen once this component is removed.
    /// </summary>
    private void OnDestroy() {
        animator.SetInteger("animint", 0);
        playingAnim = "idle";
        animator.speed = 0;
        animator.StopPlayback();
    }
    IEnumerator IdleHumanInit() {
        transform.position = point.transform.position;
        transform.rotation = point.transform.rotation;
        yield return null;
        animator.SetInteger("animint", 0);
        playingAnim = "idle";
        StartCoroutine(MoveTowardsDoor());
        yield return null;
    }
    void SittingHumanInit() {
        try {
            transform.position = point.transform.position;
            transform.rotation = point.transform.rotation;
            animator.SetInteger("animint", 2);
            playingAnim = "sit";
            StartCoroutine(MoveTowardsDoor());
        } catch (Exception exp) {
            FeatureManager.handleException(exp.StackTrace.ToString());
        }
    }
    void WalkingHumanInit() {
        try {
            nextcp = 0;
            increment = true;
            // The result includes path's own transform and every descendant, so subtracting one
            // gives the checkpoint count only if the checkpoints are direct children named "0",
            // "1" and so on, with no children of their own.
            int totalnumberofpath = path.GetComponentsInChildren<Transform>().Length;
            checkpoints = new GameObject[totalnumberofpath - 1];
            for (int i = 0; i < checkpoints.Length; i++) {
                checkpoints[i] = path.transform.FindChild("" + i).gameObject;
            }
            // Starts at the nearest checkpoint; for example, distances 4, 2 and 7 give nextcp 1.
            float minimum = Vector3.Distance(transform.position, checkpoints[0].transform.position);
            nextcp = 0;
            totalcp = checkpoints.Length;
            for (int i = 1; i < checkpoints.Length; i++) {
                if (minimum > Vector3.Distance(transform.position, checkpoints[i].transform.position)) {
                    minimum = Vector3.Distance(transform.position, checkpoints[i].transform.position);
                    nextcp = i;
                }
            }

            traverseCoroutine = StartCoroutine(Traverse(gameObject, checkpoints[nextcp]));
        } catch (Exception exp) {
            FeatureManager.handleException(exp.StackTrace.ToString());
        }
    }
    /// <summary>
    /// Walks along transform.forward, easing the turn toward the target over about 50 frames
    /// (turnProgress grows by 0.02 per frame) and then facing the target exactly, until it is
    /// within 1 unit.
    /// </summary>
    IEnumerator Traverse(GameObject from, GameObject to) {
        Quaternion targetRotation = Quaternion.LookRotation(to.transform.position - from.transform.position);
        float turnProgress = 0f;
        yield return null; ;
        bool check = true;
        while ((Vector3.Distance(gameObject.transform.position, to.transform.position) > 1f) && check) {

            // Clearing check ends the loop at the next test, but this pass still moves the
            // character.
            if ((possibleTargets.Count > 0) && isloaded) {
                check = false;
            }
            if (animator.GetInteger("animint") != 1) {
                animator.SetInteger("animint", 1);
                playingAnim = "walk";
            }

            turnProgress += 0.02f;
            transform.position += transform.forward * speed * Time.deltaTime;
            if (turnProgress > 1f) {
                transform.LookAt(to.transform.position);
            } else {
                transform.rotation = Quaternion.Slerp(from.transform.rotation, targetRotation, turnProgress);
            }
            yield return null;
        }
        // Ping-pong order: with 4 checkpoints the legs go 0, 1, 2, 3, 2, 1, 0, 1 and so on.
        if (increment) {
            if (nextcp < (totalcp - 1)) {
                nextcp++;
            } else {
                nextcp--;
                increment = false;
            }
        } else {
            if (nextcp > 0) {
                nextcp--;
            } else {
                nextcp++;
                increment = true;
            }
        }
        // Keeps patrolling unless the character is loaded and at least one target exists; in that
        // case it switches to MoveTowardsDoor.
        if (!isloaded) {
            traverseCoroutine = StartCoroutine(Traverse(gameObject, checkpoints[nextcp]));
        } else {
            if (possibleTargets.Count > 0) {
                StartCoroutine(MoveTowardsDoor());
            } else {
                traverseCoroutine = StartCoroutine(Traverse(gameObject, checkpoints[nextcp]));
            }
        }
    }
    /// <summary>
    /// Polls every 0.2 s until isloaded is true. It picks the target nearest to the target object's
    /// position, but it walks to the stored position for that index.
    /// </summary>
    IEnumerator MoveTowardsDoor() {
        while (!isloaded) {
            yield return new WaitForSeconds(0.2f);
        }
        if (type == 2) {
            animator.SetInteger("animint", 3);
            playingAnim = "sittostand";
            // Gives the stand-up clip 1.1 s to play before any walking starts.
            yield return new WaitForSeconds(1.1f);
        }
        float min = Vector3.Distance(transform.position, possibleTargets[0].transform.position);
        target = possibleTargets[0];
        targetPos = possibleTargetspos[0];
        targetRot = possibleTargetsrot[0];
        for (int i = 0; i < possibleTargets.Count; i++) {

            if (min > Vector3.Distance(transform.position, possibleTargets[i].transform.position)) {
                min = Vector3.Distance(transform.position, possibleTargets[i].transform.position);
                target = possibleTargets[i];
                targetPos = possibleTargetspos[i];
                targetRot = possibleTargetsrot[i];
            }
        }
        Vector3 targetPosNochange = targetPos;
        // The first leg ends 0.41 to 0.6 units along the target's right axis; for example, a
        // stored point (0,0,0), right (1,0,0) and a roll of 0.5 give (0.5,0,0).
        targetPos = targetPos + (target.transform.right * UnityEngine.Random.Range(0.41f, 0.6f));
        while (Vector3.Distance(transform.position, targetPos) > 0.1f) {
            // Holds the goal at the current height, so movement stays level and the distance test
            // ignores any height difference.
            targetPos.y = transform.position.y;
            Quaternion rotationTarget =
                Quaternion.LookRotation((targetPos - transform.position)
                    .normalized);
            transform.rotation = Quaternion.Lerp(transform.rotation,
                rotationTarget, Time.deltaTime * 5f);
            transform.position = Vector3.MoveTowards(transform.position,
                targetPos, Time.deltaTime * speed);
            if (animator.GetInteger("animint") != 1) {
                animator.SetInteger("animint", 1);
                playingAnim = "walk";
            }
            yield return null;
        }
        // Second leg: from the offset point to the stored point itself, with a looser 0.2 unit
        // tolerance.
        targetPos = targetPosNochange;
        while (Vector3.Distance(transform.position, targetPos) > 0.2f) {
            targetPos.y = transform.position.y;
            Quaternion rotationTarget =
                Quaternion.LookRotation((targetPos - transform.position)
                    .normalized);
            transform.rotation = Quaternion.Lerp(transform.rotation,
                rotationTarget, Time.deltaTime * 5f);
            transform.position = Vector3.MoveTowards(transform.position,
                targetPos, Time.deltaTime * speed);
            if (animator.GetInteger("animint") != 1) {
                animator.SetInteger("animint", 1);
                playingAnim = "walk";
            }
            yield return null;
        }

        // Hides the character once it reaches the target.
        gameObject.SetActive(false);

        yield return null;
    }
}

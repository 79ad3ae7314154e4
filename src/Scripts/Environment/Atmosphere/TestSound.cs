/*
 * A StateMachineBehaviour with no overridden callbacks, so attaching it to an Animator state adds
 * no behaviour.
 */
using UnityEngine;

public class TestSound : StateMachineBehaviour {

}

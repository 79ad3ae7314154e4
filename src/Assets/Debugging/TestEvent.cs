/*
 * Subscribes onOK to the test event and publishes it once; onOK republishes, and its flag stops a
 * nested call from publishing again.
 */
using UnityEngine;

public class TestEvent : MonoBehaviour {

	// Use this for initialization
	void Start () {
        EventBus.AddListener( ButtonMessage.TestEvent, onOK );

        EventBus.Publish( ButtonMessage.TestEvent );
    }


    private bool publishing;

    void onOK() {
        Debug.Log( "On on triggered..." );
        if ( publishing ) return;
        publishing = true;
        EventBus.Publish( ButtonMessage.TestEvent );
        publishing = false;

    }

}

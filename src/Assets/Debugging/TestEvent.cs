using UnityEngine;

public class TestEvent : MonoBehaviour {

	// Use this for initialization
	void Start () {
        EventBus.AddListener( ButtonMessage.TestEvent, onOK );

        EventBus.Publish( ButtonMessage.TestEvent );
    }


    void onOK() {
        Debug.Log( "On on triggered..." );
        EventBus.Publish( ButtonMessage.TestEvent );

    }

}

/*
 * Shows a flower count that can be revealed with an animation. SetState gathers every Animator
 * under the flower field, including inactive ones, and writes the number and the localized label.
 * If the count should be visible, it starts the reveal. The reveal coroutine fires "Open" on each
 * flower with a random pause after each one, then fades in the number, the separator and the
 * label, with the label sliding in from the left. SetState has to run before Toggle, because the
 * coroutine reads the flower list that SetState fills.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FlowerCounterDisplay : MonoBehaviour, ISwitchable
{
    [SerializeField] TextMeshPro m_numberDisplay = null;
    [SerializeField] SpriteRenderer m_separator = null;
    [SerializeField] TextMeshPro m_foundDisplay = null;
    [SerializeField] GameObject  m_flowerField  = null;

    List<Animator> m_flowers = null;

    [SerializeField] bool  m_isCollected      = false;
    [SerializeField] float m_startDelay;
    [SerializeField] float m_minDelay;
    [SerializeField] float m_maxDelay;
    [SerializeField] float m_numberFadeInTime;
    [SerializeField] float m_foundDelay;
    [SerializeField] float m_separatorFadeInTime;
    [SerializeField] float m_foundMovement;
    [SerializeField] float m_foundMoveInTime;
    [SerializeField] float m_foundFadeInDelay;
    [SerializeField] float m_foundFadeInTime;

    public void SetState( bool shouldBeVisible, int flowerNumber )
    {
        m_flowers = new List<Animator>();
        m_flowerField.GetComponentsInChildren(true, m_flowers);

        // The "00" format pads to at least two digits, so 7 shows as "07" and 123 as "123".
        m_numberDisplay.text = flowerNumber.ToString("00");

        // When hidden, the three texts stay off; when visible, the reveal routine switches them on
        // again and fades them in from transparent.
        m_numberDisplay.gameObject.SetActive( shouldBeVisible );
        m_separator   .gameObject.SetActive( shouldBeVisible );
        m_foundDisplay.gameObject.SetActive( shouldBeVisible );

        m_foundDisplay.text = Localizer.Translate( Google2u.LocalizationTable.rowIds.GENERIC_FLOWERSFOUND.ToString() );

        if ( shouldBeVisible )
        {
            Toggle();
        }
    }
    public void Toggle()
    {
        StartCoroutine( PopulateFieldRoutine() );
    }
    
    IEnumerator PopulateFieldRoutine()
    {
        // With no flowers under the field, the routine goes straight to the text reveal.
        if ( m_flowers.Count > 0 )
        {
            float delay     = 0f;
            int   openState = Animator.StringToHash( "Open" );

            for ( int i = 0; i < m_flowers.Count; i++ )
            {
                m_flowers[ i ].GetComponent<Animator>().SetTrigger( openState );

                // The pause also follows the last flower, so the text starts one random delay
                // after the last trigger; both limits of the range can be drawn.
                delay = UnityEngine.Random.Range( m_minDelay, m_maxDelay );
                yield return new WaitForSeconds( delay );
            }
        }

        m_numberDisplay.gameObject.SetActive( true );
        m_separator   .gameObject.SetActive( true );
        m_foundDisplay.gameObject.SetActive( true );

        // Alpha is zeroed first so every fade starts from invisible, whatever colour the texts had
        // before.
        m_numberDisplay.color = new Color( 1, 1, 1, 0 );
        m_separator   .color = new Color( 1, 1, 1, 0 );
        m_foundDisplay.color = new Color( 1, 1, 1, 0 );

        m_numberDisplay.DOFade( 1, m_numberFadeInTime );
        // The number's fade tween runs on its own while the coroutine waits, so the separator can
        // start before the number is fully shown.
        yield return new WaitForSeconds( m_foundDelay );
        m_separator.DOFade( 1, m_separatorFadeInTime );
        // The label jumps left by m_foundMovement and then tweens back by the same amount, so it
        // ends where it started: from x = 2 with a movement of 0.5, it jumps to 1.5 and slides
        // back to 2.
        m_foundDisplay.transform.localPosition = new Vector3( m_foundDisplay.transform.localPosition.x - m_foundMovement, m_foundDisplay.transform.localPosition.y, m_foundDisplay.transform.localPosition.z );
        m_foundDisplay.transform.DOBlendableLocalMoveBy( new Vector3( m_foundMovement, 0, 0 ), m_foundMoveInTime);
        // With a positive delay, the label slides for a while before its fade begins.
        yield return new WaitForSeconds( m_foundFadeInDelay );
        m_foundDisplay.DOFade( 1, m_foundFadeInTime );
    }
}

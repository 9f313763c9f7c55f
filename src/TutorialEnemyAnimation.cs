/*
 * Holds a tutorial enemy's Animator in a grounded idle pose by setting both flags true on every
 * frame.
 */
using UnityEngine;

public class TutorialEnemyAnimation : BaseBehaviour 
{
    private Animator anim;

    /*--------------------------------------------------------------------*/
    
    void Start()
    {
        this.anim = this.GetComponent<Animator>();
    }

    void Update()
    {
        this.anim.SetBool("IsGrounded", true);
        this.anim.SetBool("IsIdle", true);
    }
}

/*
 * Fires the animator's "Die" trigger, then destroys this object two seconds later.
 */
using UnityEngine;

public class EnemyBig : MonoBehaviour
{
   public Animator animator;


   public void Die(){
    animator.SetTrigger("Die");
    Debug.Log("sd");
    Destroy(gameObject, 2f);
   }

}

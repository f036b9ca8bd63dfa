/*
 * Walks a Rigidbody2D toward Player while the distance is between 4 and 25 units, and triggers the
 * attack animation when it is closer than 4. It samples the player's relative position once per
 * second and faces that way by flipping around the Y axis. When ApplyDamage is called, it spawns
 * the death and XP prefabs and destroys itself.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
    public GameObject deathPrefab;
    public GameObject XPprefab;
    public GameObject Player;
    Vector3 relativePoint;

    Rigidbody2D rigid;

    Animator Anim;

    float timer;



    // Use this for initialization
    void Start () {
        Anim = gameObject.GetComponent<Animator>();       
        rigid = gameObject.GetComponent<Rigidbody2D>();
    }
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        float dist = Vector3.Distance(transform.position, Player.transform.position);

        Vector2 direction = (Player.transform.position - transform.position).normalized;

        // At a distance of exactly 4 the enemy neither moves nor attacks.
        if (dist < 25 && dist > 4)
        {
            rigid.MovePosition(rigid.position + direction * Time.deltaTime * 30);
            Anim.SetBool("Walking", true);
        }
        else {
            Anim.SetBool("Walking", false);
        }

        if (dist < 4)
        {
            Anim.SetTrigger("Attack");
        }

        // Facing follows a sample taken at most once per second, so it lags behind the player.
        // Until the first sample, relativePoint is zero and the rotation stays unchanged.
        if (timer > 1)
        {
            relativePoint = Player.transform.position - transform.position;
            timer = 0;
        }

        if (relativePoint.x < 0.0)
        {
            transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        else if (relativePoint.x > 0.0)
        {
            transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }

    void ApplyDamage()
    {
        Instantiate(deathPrefab, gameObject.transform.position, gameObject.transform.rotation);
        // The XP drop appears 5 units above the enemy and keeps the prefab's own rotation.
        Instantiate(XPprefab, new Vector2(gameObject.transform.position.x, gameObject.transform.position.y+5), XPprefab.transform.rotation);
        Destroy(gameObject);
    }


}

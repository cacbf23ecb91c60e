/*
 * A lake obstacle with two modes set by the inherited isAttack flag. While disarmed, it only puts
 * an entering player into Auto movement and destroys entering Water. While armed, it kills players
 * and listed enemies and removes listed props. Contact with Water turns it into a wall tagged
 * Chipboard, disarms it, destroys the Water and plays a change animation.
 */
using UnityEngine;

public class WaterLake : BaseObstances {

    public override void OnTriggerEnter2D (Collider2D other) {
        if (!isAttack) {
            if (other.CompareTag ("Player")) {
                other.GetComponent<Character>().SetDir(MoveDir.Auto);
            }else if(other.CompareTag("Water")){
                other.GetComponent<Water>().Destroy();
            }
            return;
        }

        if (other.CompareTag ("Dog") || other.CompareTag ("Soldier") || other.CompareTag ("Boss")) {
            other.GetComponent<BaseEnemy> ().Die (obstanceType, transform, 1);
        } else if (other.CompareTag ("Player")) {
            other.GetComponent<Character> ().Die (obstanceType);
        } else if (other.CompareTag ("Water")) {
            // Once isAttack is cleared below, every later entry takes the disarmed branch.
            gameObject.layer = LayerMask.NameToLayer ("Wall");
            gameObject.tag = "Chipboard";
            isAttack = false;
            other.GetComponent<Water>().Destroy();
            GetComponent<Animation> ().Play ("Lava_Change");
            SoundManager.Instance.PlaySound ("lava_destroy", 1,0.3f);
            
        } else if (other.CompareTag ("Bouns")) {
            other.GetComponent<GoldTreasury>().Destroy();
        } else if (other.CompareTag ("Springs")) {
            other.GetComponent<Springs>().Destroy();
        } else if (other.CompareTag ("Dumbbell")) {
            other.GetComponent<Dumbbell>().Destroy();
        }else if (other.CompareTag ("Balloons")) {
            Destroy(other.gameObject, 1);
        }
        else if (other.CompareTag ("Bomb")) {
            Destroy(other.gameObject, 1);
        }
    }
}

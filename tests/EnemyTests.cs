/*
 * Checks that the enemy turns to face the player from either side and then keeps facing, and that
 * it stays put when out of range.
 */
using UnityEngine;
using Xunit;

public class EnemyTests : Play {
    /// <summary>Runs the seconds frame by frame, checking from the second on that the enemy faces the player.</summary>
    static void KeepsFacing(Transform enemy, float seconds) {
        for (int frame = 1; frame <= seconds * 10; frame++) {
            Program.Wait(0.1f);
            var facing = (enemy.rotation * new Vector3(1, 0)).x;
            var player = GameObject.FindGameObjectWithTag("Player").transform.position.x - enemy.position.x;
            // A positive product means the rotated x axis points toward the player; the first 12
            // frames are left for turning.
            if (frame > 12) Assert.True(facing * player > 0, "facing away at frame " + frame);
        }
    }

    [Fact]
    public void J16_TheEnemyFacesThePlayerFromEitherSideAndIgnoresOneOutOfRange() {
        if (Fresh()) return;
        Start("GameScene");
        var enemy = GameObject.Find("Enemy").transform;
        KeepsFacing(enemy, 4);
        enemy.position = new Vector3(-15, 0);
        KeepsFacing(enemy, 4);
        // At x 30 the enemy neither moves nor walks for a whole second.
        enemy.position = new Vector3(30, 0);
        Program.Wait(1);
        Assert.Equal(30, enemy.position.x);
        Assert.False(enemy.GetComponent<Animator>().bools["Walking"]);
    }
}

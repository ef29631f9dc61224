/*
 * Computes small local offsets for the soldiers of one team and writes them in place into the
 * array the caller passes in. GetArrangePositionForTeam uses fixed layouts for skeletons and for
 * swordman teams of five or six. Every other case goes to GetArrangePositionBaseOnSize. It then
 * mirrors the x offsets for one side of the battle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArmyBattleGameUtil {
    public static void GetArrangePositionForTeam(CharacterSoldierKind kind, bool isHost, bool isHome, int size,
        Vector3[] positions) {

        // The skeleton layout always writes eight slots whatever size is, so positions must hold
        // at least eight elements on this path.
        if (kind.SoldierClass == SOLDIER_CLASS.SKELETON) {
            positions[0] = new Vector3(0.25f, +0.25f, 0);
            positions[1] = new Vector3(+0.50f, +0.00f, 0);
            positions[2] = new Vector3(0.25f, -0.25f, 0);

            positions[3] = new Vector3(-0.00f, +0.00f, 0);
            positions[4] = new Vector3(-0.10f, +0.40f, 0);

            positions[5] = new Vector3(-0.10f, -0.40f, 0);
            positions[6] = new Vector3(-0.40f, +0.20f, 0);
            positions[7] = new Vector3(-0.40f, -0.20f, 0);
        } else if (kind.SoldierClass == SOLDIER_CLASS.SWORDMAN && size == 5) {
            positions[0] = new Vector3(-0.15f + 0, 0 +0, 0);
            positions[1] = new Vector3(-0.15f + 0, -0.30f + 0, 0);

            positions[2] = new Vector3(0.15f + 0, 0 + 0, 0);
            positions[3] = new Vector3(0.15f + 0, -0.30f + 0, 0);

            positions[4] = new Vector3(0.45f + 0, -0.150f, 0);
        } else if (kind.SoldierClass == SOLDIER_CLASS.SWORDMAN && size == 6) {
            positions[0] = new Vector3(-0.15f + 0, 0.30f, 0);
            positions[1] = new Vector3(-0.15f + 0, 0.00f, 0);
            positions[2] = new Vector3(-0.15f + 0, -0.30f, 0);

            positions[3] = new Vector3(0.15f + 0, 0.30f, 0);
            positions[4] = new Vector3(0.15f + 0, 0.00f, 0);
            positions[5] = new Vector3(0.15f + 0, -0.30f, 0);
        } else {
            GetArrangePositionBaseOnSize(size, positions);
        }

        // The mirror applies when exactly one of isHost and isHome is true. For example, with
        // isHost true and isHome false, the slot (0.15, 0) becomes (-0.15, 0). Only the first size
        // entries are flipped.
        if (((isHost && !isHome) || (!isHost && isHome))) {
            for (int i = 0; i < size; i++) {
                positions[i].x *= -1;
            }
        }
    }

    /// <summary>
    /// Sizes 1 to 5 get fixed slots whose y runs from 0 down to -0.30. Any other size falls to the
    /// random branch.
    /// </summary>
    public static void GetArrangePositionBaseOnSize(int size, Vector3[] positions) {
        if (size == 1) {
            positions[0] = new Vector3(0 + 0, -0.15f, 0);
        } else if (size == 2) {
            positions[0] = new Vector3(0 + 0, +0.00f, 0);
            positions[1] = new Vector3(0 + 0, -0.30f, 0);
        } else if (size == 3) {
            positions[0] = new Vector3(+0.15f, -0.15f, 0);
            positions[1] = new Vector3(-0.15f, 0.00f, 0);
            positions[2] = new Vector3(-0.15f, -0.30f, 0);
        } else if (size == 4) {
            positions[0] = new Vector3(+0.15f, 0.00f, 0);
            positions[1] = new Vector3(-0.15f, 0.00f, 0);
            positions[2] = new Vector3(+0.15f, -0.30f, 0);
            positions[3] = new Vector3(-0.15f, -0.30f, 0);
        } else if (size == 5) {
            positions[0] = new Vector3(+0.15f, +0.00f, 0);
            positions[1] = new Vector3(-0.15f, +0.00f, 0);
            positions[2] = new Vector3(+0.00f, -0.15f, 0);
            positions[3] = new Vector3(-0.15f, -0.30f, 0);
            positions[4] = new Vector3(+0.15f, -0.30f, 0);
        } else { //not in design
            // For a size of 0 or less the loop writes nothing. For six or more, each slot is a
            // random point within 0.3 of the origin. These points come from UnityEngine.Random, so
            // they differ on every call.
            float spreadRadius = 0.3f;
            for (int i = 0; i < size; i++) {
                Vector3 pos = Random.insideUnitCircle * spreadRadius;
                pos.z = 0;
                positions[i] = pos;
            }
        }
    }
}

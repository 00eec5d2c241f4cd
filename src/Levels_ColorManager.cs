/*
 * Walks an ordered list of level elements and recolors the rings one at a time, in list order. One
 * cursor is shared by the recoloring and by a best-case score estimate. AdjustNextElementColor
 * skips non-ring entries, recolors the next ring, and advances. For a ring with a brother, it
 * colors the pair so that only one of the two matches the given color. IsComboNeeded checks
 * whether scoreToAchieve is still reachable from the cursor onward without any combo. Start
 * registers the static instance; a second copy destroys only its component.
 */
using System;
using UnityEngine;

public class Levels_ColorManager : MonoBehaviour
{
    public static Levels_ColorManager instance;

    public GameObject[] linearListOfGameElements;

    public int scoreToAchieve;

    /// <summary>
    /// Index of the next element to color. It only increases, so each ring is recolored at most
    /// once. Once it passes the end, later calls do nothing.
    /// </summary>
    private int elemIndex = 0;

    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public void AdjustNextElementColor(int colorState)
    {
        // Non-ring elements are passed over, as the score computation does.
        while (elemIndex < linearListOfGameElements.Length && !linearListOfGameElements[elemIndex].CompareTag("Ring"))
        {
            elemIndex++;
        }

        // False when the skip loop ran off the end of the list.
        if (elemIndex < linearListOfGameElements.Length)
        {
            GameObject g = linearListOfGameElements[elemIndex];
            if (g.CompareTag("Ring"))
            {
                Levels_Ring r = g.GetComponent<Levels_Ring>();

                if (r.brotherRing != null)
                {
                    ChangeColorOfRingWithBrother(r, r.brotherRing, colorState);
                }
                else
                {
                    r.ChangeColorState(colorState);
                }

                // Moves past the ring just recolored, so the next call and the score estimate both
                // start after it.
                elemIndex++;
            }
        }
    }

    public bool IsComboNeeded()
    {
        // The estimate starts from the current score plus one, and each remaining ring is worth
        // one point more than the previous. With score 4 and two rings left, it gives 5 + 2 + 3 =
        // 10.
        int maxScore = ComputeMaxPossibleScoreWithoutComboNow();

        // A best case exactly equal to the target counts as reachable, so no combo is needed then.
        if (maxScore < scoreToAchieve)
        {
            return true;
        }

        return false;
    }

    private int ComputeMaxPossibleScoreWithoutComboNow()
    {
        int score = Levels_GameManager.instance.GetScore() + 1;
        int points = 1;

        for (int i = elemIndex; i < linearListOfGameElements.Length; i++)
        {
            GameObject g = linearListOfGameElements[i];
            if (g.CompareTag("Ring"))
            {
                points++;
                score += points;
            }
        }

        return score;
    }

    /// <summary>
    /// One ring of the pair, picked at random, takes the player's color. If the other ring ends up
    /// with the same color, it is given a different color in 0..3. For a player color of 2, the
    /// replacement is 0 or 1 (from Range(0, 2)) or 3, each side with even odds. So 3 has a one-half
    /// chance, and 0 and 1 a quarter each.
    /// </summary>
    private void ChangeColorOfRingWithBrother(Levels_Ring r1, Levels_Ring r2, int playerColorState)
    {
        // The integer Range excludes its upper bound, so choice is 0 or 1.
        int choice = UnityEngine.Random.Range(0, 2);

        if (choice == 0)
        {
            r1.ChangeColorState(playerColorState);

            if (r1.currentColorState == r2.currentColorState)
            {
                int idx = playerColorState;
                int col = 0;
                if (idx == 0)
                {
                    // Random.Range(1, 4) yields 1..3 here, and Random.Range(0, 3) in the next
                    // branch yields 0..2, excluding the player's color at either end.
                    col = UnityEngine.Random.Range(1, 4);
                }
                else if (idx == 3)
                {
                    col = UnityEngine.Random.Range(0, 3);
                }
                else
                {
                    float randomFloat = UnityEngine.Random.Range(0f, 1f);
                    int colorFromLeft = UnityEngine.Random.Range(0, idx);
                    int colorFromRight = UnityEngine.Random.Range(idx+1, 4);
                    if(randomFloat < 0.5f)
                    {
                        col = colorFromLeft;
                    }
                    else
                    {
                        col = colorFromRight;
                    }
                }

                r2.ChangeColorState(col);
            }
        }
        else if (choice == 1)
        {
            // Mirrors the branch above with the roles of the two rings swapped.
            r2.ChangeColorState(playerColorState);
            if (r1.currentColorState == r2.currentColorState)
            {
                int idx = playerColorState;
                int col = 0;
                if (idx == 0)
                {
                    col = UnityEngine.Random.Range(1, 4);
                }
                else if (idx == 3)
                {
                    col = UnityEngine.Random.Range(0, 3);
                }
                else
                {
                    float randomFloat = UnityEngine.Random.Range(0f, 1f);
                    int colorFromLeft = UnityEngine.Random.Range(0, idx);
                    int colorFromRight = UnityEngine.Random.Range(idx + 1, 4);
                    if (randomFloat < 0.5f)
                    {
                        col = colorFromLeft;
                    }
                    else
                    {
                        col = colorFromRight;
                    }
                }

                r1.ChangeColorState(col);
            }
        }
    }


}

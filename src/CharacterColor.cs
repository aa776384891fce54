/*
 * Applies color, facing, head sprite and draw order to a character's body-part sprite renderers.
 * Character drives the facing on each walk start, the head sprite on stop and resume, and the
 * order on index change.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterColor : MonoBehaviour
{
    public Sprite regularHead;
    public Sprite turnedHead;
    public SpriteRenderer[] arms;
    public SpriteRenderer[] sleeves;
    public SpriteRenderer shirt;
    public SpriteRenderer pants;
    public SpriteRenderer hair;
    public SpriteRenderer head;

    public void SetColors (Color skinColor, Color sleevesColor, Color shirtColor, Color pantsColor, Color hairColor) {
        for (int i = 0; i < arms.Length; i++)
        {
            arms[i].color = skinColor;
        }
        for (int i = 0; i < sleeves.Length; i++)
        {
            sleeves[i].color = sleevesColor;
        }
        // The head shares the arms' skin color.
        head.color = skinColor;
        shirt.color = shirtColor;
        pants.color = pantsColor;
        hair.color = hairColor;
    }

    public void TurnHead (bool turn) {
        head.sprite = turn ? turnedHead : regularHead;
    }
    public void FlipCharacter (bool left) {
        for (int i = 0; i < arms.Length; i++)
        {
            // Character passes true when direction is 1, where it starts at positive x and walks
            // left; in that case the sprites stay unflipped.
            arms[i].flipX = !left;
        }
        for (int i = 0; i < sleeves.Length; i++)
        {
            sleeves[i].flipX = !left;
        }
        head.flipX = !left;
        shirt.flipX = !left;
        pants.flipX = !left;
        hair.flipX = !left;
    }
    public void SetSortingOrder (int multiplier) {
        for (int i = 0; i < arms.Length; i++)
        {
            // Adds rather than sets: index 2 raises every part by 10 while keeping their relative
            // layering, and a repeated call adds again.
            arms[i].sortingOrder += 5 * multiplier;
        }
        for (int i = 0; i < sleeves.Length; i++)
        {
            sleeves[i].sortingOrder += 5 * multiplier;
        }
        head.sortingOrder += 5 * multiplier;
        shirt.sortingOrder += 5 * multiplier;
        pants.sortingOrder += 5 * multiplier;
        hair.sortingOrder += 5 * multiplier;
    }
}

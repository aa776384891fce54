/*
 * Walks a character across the screen with DOTween sequences, starting on a randomly chosen side
 * and ending on the mirrored one. StopMovement halts it with a half step and a turned head, and a
 * second call resumes the walk. A walk that runs to its end without stopping raises
 * OnCharacterIgnored. All movement lives in walkSequence, which each state change kills and
 * rebuilds, and an intimacy level limits how many of its gestures GetGestures hands out.
 */
using UnityEngine;
using DG.Tweening;

public class Character : MonoBehaviour
{
    public bool isActive;
    public event System.Action OnCharacterIgnored;
    public bool isAvailable = true;

    public int characterIndex;

    //walking properties
    int stepsNumber = 6; //increase/decrease to regulate walking speed
    float walkAngle = 6;
    float stepDistance;
    int direction = 1;
    bool stopped;
    Vector3 startPosition;
    Sequence walkSequence;

    CharacterColor characterColor;

    public Gesture.GestureName[] gestures;
    int intimacy = 0;

    void Awake () {
        characterColor = GetComponent<CharacterColor>();
        startPosition = transform.position;
        walkSequence = DOTween.Sequence();
        isActive = false;
    }

    public void StartMovement () {
        isActive = true;
        isAvailable = true;
        direction = Random.Range(0, 2) == 0 ? -1 : 1;
        startPosition.x = direction * Mathf.Abs(startPosition.x);
        transform.position = startPosition;
        characterColor.FlipCharacter(direction == 1);
        
        // Sized so that 2 * stepsNumber steps reach the mirrored x: a start x of 6 gives steps of
        // -1, and twelve steps end at -6. Each step takes 0.5 s plus 0.4 s, 10.8 s in all.
        stepDistance = -startPosition.x / stepsNumber;
        walkSequence.Kill();
        walkSequence = DOTween.Sequence();
        for (int i = 0; i < stepsNumber * 2; i++)
        {
            walkSequence.Append(transform.DORotate(direction * Vector3.forward * walkAngle, 0.5f)); //Rotate character
            walkSequence.Join(transform.DOMoveX(stepDistance, 0.5f).SetRelative()); //Start moving horizontally
            // The yoyo loop returns the body to its height, so the steps don't drift vertically.
            walkSequence.Join(transform.DOMoveY(0.25f, 0.25f).SetRelative().SetLoops(2, LoopType.Yoyo)); //Start moving vertically, take a step
            walkSequence.AppendCallback(() => { AudioMaster.PlayStepClip(); });
            walkSequence.Append(transform.DORotate(-direction * Vector3.forward * walkAngle, 0.4f)); //Rotate character
            walkSequence.Join(transform.DOMoveY(0.25f, 0.2f).SetRelative().SetLoops(2, LoopType.Yoyo)); //Start moving vertically, take a step
            walkSequence.AppendCallback(() => { AudioMaster.PlayStepClip(); });
        }
        walkSequence.AppendCallback(BeIgnored); //player character ignored event
    }
    /// <summary>
    /// stopped stays true until FinishMovement, so a call during the resumed walk rebuilds the
    /// continuation instead of stopping again.
    /// </summary>
    public void StopMovement () {
        if (stopped) {
            ContinueMovement();
            return;
        }
        stopped = true;
        isAvailable = false;
        walkSequence.Kill();
        walkSequence = DOTween.Sequence();
            walkSequence.Append(transform.DORotate(Vector3.forward * 0, 0.5f)); //Rotate character
            walkSequence.Join(transform.DOMoveX(stepDistance / 2f, 0.5f).SetRelative()); //Start moving horizontally
            // These are absolute targets, unlike the walk's relative ones, so the hop lands back
            // at the start height.
            walkSequence.Join(transform.DOMoveY(startPosition.y + 0.25f, 0.25f)); //Start moving vertically, take a step
            walkSequence.Join(transform.DOMoveY(startPosition.y, 0.25f).SetDelay(0.25f)); //Start moving vertically, take a step
        characterColor.TurnHead(true);
    }
    public void ContinueMovement () {
        Vector3 finalPosition = startPosition;
        // The target is one step past the mirrored start. With start x 6 and step -1 the target is
        // -7. Stopped at 2.5, with y and z at their start values, nine steps are added before the
        // distance drops below 1, ending at -6.5.
        finalPosition.x = -finalPosition.x + stepDistance;
        Vector3 currentPosition = transform.position;
        walkSequence.Kill();
        walkSequence = DOTween.Sequence();
        for (int i = 0; i < stepsNumber * 2; i++)
        {
            if (Vector3.Distance(currentPosition, finalPosition) < Mathf.Abs(stepDistance)) {
                break;
            }
            walkSequence.Append(transform.DORotate(direction * Vector3.forward * walkAngle, 0.5f)); //Rotate character
            walkSequence.Join(transform.DOMoveX(stepDistance, 0.5f).SetRelative()); //Start moving horizontally
            walkSequence.Join(transform.DOMoveY(0.25f, 0.25f).SetRelative().SetLoops(2, LoopType.Yoyo)); //Start moving vertically, take a step
            walkSequence.AppendCallback(() => { AudioMaster.PlayStepClip(); });
            walkSequence.Append(transform.DORotate(-direction * Vector3.forward * walkAngle, 0.4f)); //Rotate character
            walkSequence.Join(transform.DOMoveY(0.25f, 0.2f).SetRelative().SetLoops(2, LoopType.Yoyo)); //Start moving vertically, take a step
            walkSequence.AppendCallback(() => { AudioMaster.PlayStepClip(); });
        
            currentPosition.x += stepDistance;
        }
        // Resuming ends without BeIgnored, so OnCharacterIgnored fires only when a walk built by
        // StartMovement runs to its end.
        walkSequence.AppendCallback(FinishMovement);
        characterColor.TurnHead(false);
    }

    void BeIgnored() {
        if (OnCharacterIgnored != null) {
            OnCharacterIgnored();
        }
        FinishMovement();
    }
    void FinishMovement () {
        stopped = false;
        isActive = false;
        isAvailable = true;
    }
    public Gesture.GestureName[] GetGestures () {
        // Intimacy 0 yields one gesture. Intimacy is capped at gestures.Length, so the count never
        // exceeds the array, and the first entries are taken in order.
        int numberOfGestures = Mathf.Min(gestures.Length, intimacy + 1);
        Gesture.GestureName[] gestureArray = new Gesture.GestureName[numberOfGestures];
        System.Array.Copy(gestures, gestureArray, numberOfGestures);
        return gestureArray;
    }
    public void IncreaseIntimacy () {
        if (intimacy == gestures.Length) {
            return;
        }
        intimacy++;
    }
    public void DecreaseIntimacy () {
        if (intimacy == 0) {
            return;
        }
        intimacy--;
    }
    public void SetIndex (int index) {
        characterIndex = index;
        characterColor.SetSortingOrder(characterIndex);
    }
}

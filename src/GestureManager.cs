/*
 * Builds the one static table of twelve poses that Gesture looks up by name, and offers lookup and
 * reply helpers over it. InitializeArray must run before FindGestureByName or ReadAnswerGesture,
 * because the table starts null and System.Array.Find throws on a null array. Later calls to
 * InitializeArray return at once, so the table is built once per run.
 */
using System.Collections.Generic;
using UnityEngine;

public class GestureManager
{
    public static Gesture[] gestures = null;
    static bool isInitialized;

    public GestureManager() { }

    public static void InitializeArray()
    {
        // Because the flag is set before building, repeated calls leave the existing table
        // untouched.
        if (isInitialized) return;

        isInitialized = true;

        var gestureList = new List<Gesture>();
        // new bool[5] is all false, so every punch pose means all fingers curled. punch_front,
        // paper and scissor share one reply list. For example, with current pose punch_front and
        // fingers {false, true, true, false, false}: punch_front fails at index 1, paper fails at
        // index 0, and scissor matches.
        var punch_front = new Gesture(Gesture.GestureName.punch_front, new bool[5],
            new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 0),
            new Gesture.GestureName[] {
                Gesture.GestureName.punch_front,
                Gesture.GestureName.paper,
                Gesture.GestureName.scissor
            });

        gestureList.Add(punch_front);

        // punch_up and punch_down name each other as replies, but both are all false, so either
        // reply matches only a fully curled hand.
        var punch_up = new Gesture(Gesture.GestureName.punch_up, new bool[5],
            new Vector3(0, 1, 0), new Vector3(0, 0, 1), new Vector3(1, 1, 0),
            new Gesture.GestureName[] {Gesture.GestureName.punch_down});
        gestureList.Add(punch_up);

        var punch_down = new Gesture(Gesture.GestureName.punch_down, new bool[5],
            new Vector3(0, -1, 0), new Vector3(0, 0, 1), new Vector3(1, -1, 0),
            new Gesture.GestureName[] {Gesture.GestureName.punch_up});

        gestureList.Add(punch_down);

        // hifive, paper and the three palm poses all use the all-true pattern, so they differ only
        // in their vectors and reply lists. hifive, peace, metal and devil each reply only to
        // themselves.
        var hifive = new Gesture(Gesture.GestureName.hifive, new bool[] {true, true, true, true, true},
            new Vector3(1, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0),
            new Gesture.GestureName[] {Gesture.GestureName.hifive});
        gestureList.Add(hifive);

        var peace = new Gesture(Gesture.GestureName.peace, new bool[] {false, true, true, false, false},
            new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0),
            new Gesture.GestureName[] {Gesture.GestureName.peace});
        gestureList.Add(peace);

        var metal = new Gesture(Gesture.GestureName.metal, new bool[] {true, true, false, false, true},
            new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0),
            new Gesture.GestureName[] {Gesture.GestureName.metal});
        gestureList.Add(metal);

        var paper = new Gesture(Gesture.GestureName.paper, new bool[] {true, true, true, true, true},
            new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 0),
            new Gesture.GestureName[] {
                Gesture.GestureName.punch_front,
                Gesture.GestureName.paper,
                Gesture.GestureName.scissor
            });
        gestureList.Add(paper);

        var scissor = new Gesture(Gesture.GestureName.scissor, new bool[] {false, true, true, false, false},
            new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 0),
            new Gesture.GestureName[] {
                Gesture.GestureName.punch_front,
                Gesture.GestureName.paper,
                Gesture.GestureName.scissor
            });
        gestureList.Add(scissor);

        var devil = new Gesture(Gesture.GestureName.devil, new bool[] {false, true, false, false, true},
            new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0),
            new Gesture.GestureName[] {Gesture.GestureName.devil});
        gestureList.Add(devil);

        // palm_up and palm_down answer each other; their index and palm vectors are mirror images
        // in y.
        var palm_up = new Gesture(Gesture.GestureName.palm_up, new bool[] {true, true, true, true, true},
            new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(1, -1, 0),
            new Gesture.GestureName[] {Gesture.GestureName.palm_down });
        gestureList.Add(palm_up);

        var palm_down = new Gesture(Gesture.GestureName.palm_down, new bool[] {true, true, true, true, true},
            new Vector3(0, -1, 0), new Vector3(1, -1, 0), new Vector3(1, 1, 0),
            new Gesture.GestureName[] {Gesture.GestureName.palm_up });
        gestureList.Add(palm_down);

        var palm_side = new Gesture(Gesture.GestureName.palm_side, new bool[] {true, true, true, true, true},
            new Vector3(0, 0, 1), new Vector3(0, 0, 1), new Vector3(1, 0, 0),
            new Gesture.GestureName[] {Gesture.GestureName.palm_side});
        gestureList.Add(palm_side);

        gestures = gestureList.ToArray();
    }

    public static Gesture FindGestureByName(Gesture.GestureName gestureName)
    {
        // Returns the first entry with that name, or null when no entry has it.
        return System.Array.Find(gestures, g => g.gestureName == gestureName);
    }

    public static Gesture ReadAnswerGesture(Gesture currentGesture, bool[] fingers)
    {
        // Delegates to the current pose's reply list; the result is null when the fingers match no
        // reply.
        return currentGesture.GetAnswerGesture(fingers);
    }
}

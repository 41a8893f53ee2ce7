/*
 * Runs the archer as a text-driven simulation. CreateArcher builds the actor, the animator and the
 * controller with its two motions, then Main reads standard input line by line until it ends. Each
 * line is split into a command word and numbers. hit and kill hand a combat message to the
 * controller; stance, turn, anim and root change what the next frame sees; frame advances the
 * controller in steps of one sixtieth of a second. After every accepted command one status line is
 * printed, while a rejected line prints only the usage text.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

using com.ootii.Actors;
using com.ootii.Actors.AnimationControllers;
using com.ootii.Actors.Combat;

namespace com.ootii.MotionControllerPacks.Example
{
    /// <summary>
    /// The start: does the host's part. Builds the archer as a scene would, starts its controller,
    /// and turns lines typed on standard input into combat messages, animator states and frames,
    /// printing what the motions did after each.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed for any line that names no known command or gives the wrong count of numbers.
        /// </summary>
        private const string USAGE = "usage: hit X Y Z | kill X Y Z | stance N | turn DEGREES | anim NAME [TIME] | root X Y Z | frame [N]";

        /// <summary>
        /// Builds the "Archer" at the origin facing +Z: an ActorController on the ground in stance 10
        /// with one body shape, an Animator, and a MotionController with one layer holding
        /// Bow_Damaged and Bow_Death. The controller is started.
        /// </summary>
        public static MotionController CreateArcher()
        {
            GameObject lArcher = new GameObject("Archer");
            ActorController lActorController = lArcher.AddComponent<ActorController>();
            lActorController.IsGrounded = true;
            // Stance 10 is the one the bow motions answer to; the tests show a hit going unhandled
            // in stance 5.
            lActorController.State.Stance = 10;
            // One body shape, so a death's cleanup shows as the count dropping to 0 in the status
            // line.
            lActorController.BodyShapes.Add("Body");
            lArcher.AddComponent<Animator>();

            MotionController lMotionController = lArcher.AddComponent<MotionController>();
            MotionControllerLayer lLayer = new MotionControllerLayer();
            lLayer._Motions.Add(new Bow_Damaged(lMotionController));
            lLayer._Motions.Add(new Bow_Death(lMotionController));
            lMotionController._MotionLayers.Add(lLayer);
            // Start is called only after the layer and both motions are in place on the
            // controller.
            lMotionController.Start();
            return lMotionController;
        }

        /// <summary>
        /// Runs the commands read from standard input until it ends.
        /// </summary>
        public static void Main()
        {
            MotionController lMotionController = CreateArcher();
            GameObject lArcher = lMotionController.gameObject;
            ActorController lActorController = lArcher.GetComponent<ActorController>();
            Animator lAnimator = lArcher.GetComponent<Animator>();
            GameObject lEnemy = new GameObject("Enemy");
            // Kept across commands and set only by hit and kill, so each status line shows the
            // result of the latest message.
            bool lIsHandled = false;

            string lLine;
            while ((lLine = Console.ReadLine()) != null)
            {
                string[] lWords = lLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string lCommand = lWords.Length > 0 ? lWords[0] : "";
                // For anim the state name is not a number, so this is null and the anim branch
                // reads the raw line instead.
                float[] lNumbers = ParseNumbers(lWords);

                // Exactly three numbers are needed: "hit 2 1" or "hit 2 1 x" falls through to the
                // usage text.
                if ((lCommand == "hit" || lCommand == "kill") && lNumbers != null && lNumbers.Length == 3)
                {
                    CombatMessage lMessage = new CombatMessage();
                    lMessage.ID = lCommand == "hit" ? CombatMessage.MSG_DEFENDER_DAMAGED : CombatMessage.MSG_DEFENDER_KILLED;
                    lMessage.Attacker = lEnemy;
                    lMessage.Defender = lArcher;
                    lMessage.HitPoint = new Vector3(lNumbers[0], lNumbers[1], lNumbers[2]);
                    lMotionController.OnMessageReceived(lMessage);
                    lIsHandled = lMessage.IsHandled;
                }
                else if (lCommand == "stance" && lNumbers != null && lNumbers.Length == 1)
                {
                    // The cast truncates toward zero, so "stance 10.9" sets 10.
                    lActorController.State.Stance = (int)lNumbers[0];
                }
                else if (lCommand == "turn" && lNumbers != null && lNumbers.Length == 1)
                {
                    // Only yaw is set: "turn 90" makes the archer face +X, so a hit at (0, 1, 2)
                    // then lands on its left.
                    lArcher.transform.rotation = Quaternion.Euler(0f, lNumbers[0], 0f);
                }
                else if (lCommand == "anim" && lWords.Length > 1)
                {
                    // Re-read from the raw line so that state names may hold spaces: "anim Base
                    // Layer.X 0.5" gives the name "Base Layer.X" and time 0.5.
                    string lName = lLine.Trim().Substring(4).Trim();
                    float lTime = 0f;
                    int lLastSpace = lName.LastIndexOf(' ');
                    // If the last word is no number, TryParse leaves lTime at 0 and the whole text
                    // stays the name.
                    if (lLastSpace > 0 && float.TryParse(lName.Substring(lLastSpace + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out lTime))
                    {
                        lName = lName.Substring(0, lLastSpace).Trim();
                    }

                    // A name holding "->" sets the layer's transition and keeps its state; any
                    // other name plays that state and clears the transition.
                    if (lName.Contains("->")) { lAnimator.SetTransition(lName, 0); }
                    else { lAnimator.Play(lName, 0, lTime); }
                }
                else if (lCommand == "root" && lNumbers != null && lNumbers.Length == 3)
                {
                    // The value stays on the animator for every later frame until another root
                    // command replaces it.
                    lAnimator.deltaPosition = new Vector3(lNumbers[0], lNumbers[1], lNumbers[2]);
                }
                else if (lCommand == "frame" && lNumbers != null && lNumbers.Length <= 1)
                {
                    // A bare "frame" parses to an empty array, not null, and runs one frame;
                    // "frame 0" runs none but still prints the status.
                    int lFrames = lNumbers.Length == 1 ? (int)lNumbers[0] : 1;
                    for (int i = 0; i < lFrames; i++)
                    {
                        lMotionController.Update(1f / 60f);
                    }
                }
                else
                {
                    // continue skips the status line, so a bad command prints only the usage.
                    Console.WriteLine(USAGE);
                    continue;
                }

                // Only layer 0 is reported, and CreateArcher adds no other layer.
                MotionControllerMotion lMotion = lMotionController._MotionLayers[0].ActiveMotion;
                AnimatorLayerState lState = lMotionController.State.AnimatorStates[0];
                Vector3 lPosition = lArcher.transform.position;
                // InvariantCulture keeps the decimal point fixed whatever the machine's culture;
                // the motion's printed name is the value of its MotionName attribute.
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                    "motion: {0} | phase: {1} | parameter: {2} | handled: {3} | pushback: {4} | body shapes: {5} | position: ({6:0.00}, {7:0.00}, {8:0.00})",
                    lMotion == null ? "none" : lMotion.GetType().GetCustomAttribute<MotionNameAttribute>().Value,
                    lState.MotionPhase, lState.MotionParameter, lIsHandled, lActorController.AllowPushback,
                    lActorController.BodyShapes.Count, lPosition.x, lPosition.y, lPosition.z));
            }
        }

        /// <summary>
        /// The numbers that follow the command word, or null when any of them is no number.
        /// </summary>
        private static float[] ParseNumbers(string[] rWords)
        {
            // Math.Max keeps the length at 0 when there are no words at all, as for an empty line.
            float[] lNumbers = new float[Math.Max(rWords.Length - 1, 0)];
            for (int i = 0; i < lNumbers.Length; i++)
            {
                // One word that is no number makes the whole result null, which Main treats as a
                // bad command.
                if (!float.TryParse(rWords[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out lNumbers[i])) { return null; }
            }

            return lNumbers;
        }
    }
}

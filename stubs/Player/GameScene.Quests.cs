// Stand-in for the quest log and the tutorial objects of the game's scene file (Unity player), built
// in code: the quest log with its text, the tutorial pointer (also the shops' and the chests'), a
// state trigger per tutorial and the tap that completes the Tap tutorial.
using Assets.Scripts.Chests;
using Assets.Scripts.GameInput;
using Assets.Scripts.Quests.UI;
using Assets.Scripts.Shop;
using Assets.Scripts.Tutorials;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class GameScene
    {
        // The quest log lists the quests; a quest's buttons call Accept, TurnIn and Abandon with its
        // key (Quests Accept climber).
        static QuestLog QuestLogPanel(GameObject hud)
        {
            var log = Child(hud, "Quests").AddComponent<QuestLog>();
            Set(log, "m_text", Child(log, "Text").AddComponent<Text>());
            return log;
        }

        // The pointer shows a tutorial's text at what it points at. The Tap tutorial points at the
        // battle area until a tap completes it; the Hero tutorial it chains to points at the store's
        // hero tab until a hero is bought (the hero shop item completes it).
        static void TutorialObjects(GameObject canvas, AttackRecognizer attack, AttackEvent onAccepted, ChestsDisplay chests, GameObject heroShop)
        {
            var pointerObject = Child(canvas, "TutorialPointer");
            pointerObject.AddComponent<Animator>();
            var pointer = pointerObject.AddComponent<TextPointer>();
            Set(pointer, "switchDelay", 0.25f);
            Set(pointer, "close", "Close");
            Set(pointer, "open", "Open");
            Set(pointer, "onOpen", new UnityEvent());
            Set(pointer, "description", Child(pointerObject, "Description").AddComponent<Text>());
            foreach (var shop in canvas.GetComponentsInChildren<Shop>(true))
                Set(shop, "pointer", pointer);
            Set(chests, "pointer", pointer);

            var tutorials = new GameObject("Tutorials");
            var tapShown = NewTutorialEvents();
            UnityEventTools.AddObjectPersistentListener<RectTransform>(tapShown.progressing, pointer.Point, (RectTransform)attack.transform);
            var tapChange = NewTutorialEvents();
            UnityEventTools.AddPersistentListener(tapChange.complete, pointer.Close);
            TutorialTrigger(tutorials, "Tutorials/Tap", tapChange, tapShown);
            var heroShown = NewTutorialEvents();
            UnityEventTools.AddObjectPersistentListener<RectTransform>(heroShown.progressing, pointer.Point, (RectTransform)heroShop.transform.parent);
            var heroChange = NewTutorialEvents();
            UnityEventTools.AddPersistentListener(heroChange.complete, pointer.Close);
            TutorialTrigger(tutorials, "Tutorials/Hero", heroChange, heroShown);

            var advancement = attack.gameObject.AddComponent<TutorialAdvancement>();
            JsonUtility.FromJsonOverwrite("{\"tutorialDefinition\": \"Tutorials/Tap\", \"onlyComplete\": true}", advancement);
            onAccepted.AddListener(position => advancement.Advance());
        }

        // A tutorial's state trigger, its tutorial named as the data refers to it (the data asset
        // Tutorials/Tap).
        static void TutorialTrigger(GameObject tutorials, string tutorial, TutorialEvents onChange, TutorialEvents whileOnState)
        {
            var trigger = Child(tutorials, tutorial.Substring(tutorial.LastIndexOf('/') + 1)).AddComponent<TutorialStateTrigger>();
            JsonUtility.FromJsonOverwrite("{\"tutorialDefinition\": \"" + tutorial + "\"}", trigger);
            Set(trigger, "onChange", onChange);
            Set(trigger, "whileOnState", whileOnState);
        }

        static TutorialEvents NewTutorialEvents()
        {
            return new TutorialEvents { pending = new UnityEvent(), progressing = new UnityEvent(), complete = new UnityEvent() };
        }
    }
}

// Stand-in for the three Unity packages the scripts use: TextMesh Pro (TMPro), DOTween (DG.Tweening)
// and Simple File Browser (SimpleFileBrowser). Only the members the scripts and the player call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public float fontSize = 36f;
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    /// <summary>A custom validator inserts the typed character itself and returns it, or returns 0 to refuse it.</summary>
    [Serializable]
    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SelectionEvent onSelect = new SelectionEvent();
        public TMP_InputValidator inputValidator;
        public int caretPosition;

        /// <summary>Setting a new text sends onValueChanged.</summary>
        public string text
        {
            get => m_Text;
            set { value ??= ""; if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); }
        }

        protected override void OnSelected() => onSelect.Invoke(m_Text);

        /// <summary>What the keyboard does once the field has the focus (its text selected): each character replaces
        /// the selection or goes after the text, through the validator when there is one.</summary>
        public void TypeText(string typed)
        {
            Select();
            string working = "";
            int pos = 0;
            if (typed.Length == 0) text = "";
            foreach (char ch in typed)
            {
                if (inputValidator != null)
                {
                    if (inputValidator.Validate(ref working, ref pos, ch) == 0) continue;
                }
                else { working += ch; pos = working.Length; }
                text = working;
                caretPosition = pos;
            }
        }

        /// <summary>Enter: the edit ends.</summary>
        public void EndEdit() => onEndEdit.Invoke(m_Text);
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        public Graphic placeholder;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>Clamped to the options (-1 allowed with a placeholder); a new value sends onValueChanged.</summary>
        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, placeholder != null ? -1 : 0, options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }
    }
}

namespace DG.Tweening
{
    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Action<float> apply;
    }

    public sealed class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static GameObject runner;

        /// <summary>Kills every tween.</summary>
        public static void Clear(bool destroy = false) => tweens.Clear();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            if (runner == null)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(runner);
                runner.AddComponent<DOTweenComponent>();
            }
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }
    }

    /// <summary>The hidden behaviour that moves every tween on each frame, over real time.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (Tween tween in DOTween.tweens.ToArray())
            {
                if (tween.target == null) { DOTween.tweens.Remove(tween); continue; }
                tween.elapsed += Time.deltaTime;
                float t = tween.duration > 0 ? Mathf.Clamp01(tween.elapsed / tween.duration) : 1f;
                tween.apply(t);
                if (t >= 1f) DOTween.tweens.Remove(tween);
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Tweens here are linear in t, but DOTween's default ease is OutQuad, so values in the
        /// middle of a tween differ from DOTween's.
        /// </summary>
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = target.color;
            return DOTween.Add(target, duration, t => target.color = Color.Lerp(from, endValue, t));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return DOTween.Add(target, duration, t => target.localScale = Vector3.Lerp(from, endValue, t));
        }

        /// <summary>
        /// The complete flag is ignored, so tweens are dropped where they stand, whereas DOTween
        /// first jumps them to their end values when it is true. Tweens on the component's
        /// transform go too, which DOTween kills only when it is called on the transform itself.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
            => DOTween.tweens.RemoveAll(t => ReferenceEquals(t.target, target) || ReferenceEquals(t.target, target.transform));
    }
}

namespace SimpleFileBrowser
{
    /// <summary>The dialog: an object "FileBrowser" with an input field "Path" and buttons "Submit" and "Cancel".</summary>
    public class FileBrowser : MonoBehaviour
    {
        public enum PickMode { Files, Folders, FilesAndFolders }

        public class Filter
        {
            public readonly string name;
            public readonly string[] extensions;
            public Filter(string name, params string[] extensions) { this.name = name; this.extensions = extensions; }
        }

        sealed class WaitWhileOpen : CustomYieldInstruction
        {
            public override bool keepWaiting => IsOpen;
        }

        static FileBrowser instance;
        static PickMode pickMode;

        [SerializeField] TMPro.TMP_InputField pathInput;
        [SerializeField] TMPro.TextMeshProUGUI titleText;

        public static bool Success { get; private set; }
        public static string[] Result { get; private set; }
        public static bool IsOpen => instance != null && instance.gameObject.activeSelf;

        /// <summary>The dialog takes a typed path: filters and quick links change nothing in it.</summary>
        public static bool SetFilters(bool showAllFilesFilter, params Filter[] newFilters) => true;
        public static bool SetDefaultFilter(string filter) => true;
        public static bool AddQuickLink(string name, string path, Sprite icon = null) => true;

        /// <summary>
        /// allowMultiSelection and the button text are ignored, so Result holds at most one path
        /// here, unlike the real dialog, which can return several.
        /// </summary>
        public static IEnumerator WaitForLoadDialog(PickMode pickMode, bool allowMultiSelection = false, string initialPath = null, string initialFilename = null, string title = "Load", string loadButtonText = "Select")
            => Show(pickMode, initialPath, initialFilename, title);

        public static IEnumerator WaitForSaveDialog(PickMode pickMode, bool allowMultiSelection = false, string initialPath = null, string initialFilename = null, string title = "Save", string saveButtonText = "Save")
            => Show(pickMode, initialPath, initialFilename, title);

        static IEnumerator Show(PickMode mode, string initialPath, string initialFilename, string title)
        {
            pickMode = mode;
            if (instance == null)
            {
                var root = new GameObject("FileBrowser", typeof(RectTransform));
                DontDestroyOnLoad(root);
                root.SetActive(false);
                instance = root.AddComponent<FileBrowser>();
                instance.titleText = Child("Title", root).AddComponent<TMPro.TextMeshProUGUI>();
                instance.pathInput = Child("Path", root).AddComponent<TMPro.TMP_InputField>();
                Child("Submit", root).AddComponent<Button>().onClick.AddListener(instance.OnSubmitButtonClicked);
                Child("Cancel", root).AddComponent<Button>().onClick.AddListener(instance.OnCancelButtonClicked);
            }
            Success = false;
            Result = null;
            instance.titleText.text = title;
            instance.pathInput.text = Path.Combine(initialPath ?? "", initialFilename ?? "");
            instance.gameObject.SetActive(true);
            return new WaitWhileOpen();
        }

        static GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        public void OnSubmitButtonClicked()
        {
            // A folder is not a file: in Files mode the dialog stays open on it.
            if (pathInput.text == "" || (pickMode == PickMode.Files && Directory.Exists(pathInput.text))) return;
            Result = new[] { Path.GetFullPath(pathInput.text) };
            Success = true;
            gameObject.SetActive(false);
        }

        public void OnCancelButtonClicked()
        {
            Success = false;
            gameObject.SetActive(false);
        }
    }

    public static class FileBrowserHelpers
    {
        public static string GetFilename(string path) => Path.GetFileName(path);
        public static void CopyFile(string sourcePath, string destinationPath) => File.Copy(sourcePath, destinationPath, true);
    }
}

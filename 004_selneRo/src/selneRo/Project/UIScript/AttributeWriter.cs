/*
 * Stacks NGUI labels downward as children, keeping a running vertical offset in curWritePositon.
 * Awake loads the label prefab, and each write clones it at the current offset. Write then moves
 * the offset down by the label's scaled height, while Write_DontChangeLine leaves the offset alone
 * so the next label shares the row. VerticalSpace adds a gap, and Clear destroys the children and
 * returns to the top.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

namespace selneRo.Project.UIScript
{
    public class AttributeWriter : MonoBehaviour
    {

        public UIFont font;
        private float curWritePositon = 0;
        private GameObject labelPrefab;

        // Use this for initialization
        void Awake()
        {
            labelPrefab = FS.LoadUI(UIPrefabManager.UIDefine["NormalLabelPrefab"], typeof(GameObject)) as GameObject;
        }
        public Vector2 Write(float headSpace, string content, int fontSize, Color color, int maxLineWidth)
        {
            // The returned size is already multiplied by fontSize, so a label with relative height
            // 1 at fontSize 20 moves the next write down 20 units.
            Vector2 relativeSize = Write_DontChangeLine(headSpace, content, fontSize, color, maxLineWidth);
            float fCurWriteiCurlPositon = relativeSize.y;
            curWritePositon += fCurWriteiCurlPositon;
            return relativeSize;
        }
        
        public Vector2 Write_DontChangeLine(float headSpace, string content, int fontSize, Color color, int maxLineWidth)
        {
            UILabel label = CreateNewLabel();
            if (label == null)
            {
                return Vector2.zero;
            }
            label.bitmapFont = font;
            Transform go = label.transform;
            go.localPosition += Vector3.right * headSpace;
            go.localScale = new Vector3(fontSize, fontSize, 1);
            
            label.text = content;
            // The width is sampled before color and lineWidth are assigned, while the height is
            // read after them.
            float sizeX_ = label.relativeSize.x;
            label.color = color;
            label.lineWidth = maxLineWidth;
            return new Vector2(sizeX_, label.relativeSize.y) * fontSize;
        }

        public void VerticalSpace(float space)
        {
            curWritePositon += space;
        }

        public void Clear()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so childCount stays the same for
                // the whole loop and every child gets visited.
                GameObject.Destroy(transform.GetChild(i).gameObject);
            }
            curWritePositon = 0;
        }

        private UILabel CreateNewLabel()
        {
            if (labelPrefab == null)
            {
                return null;
            }
            GameObject go = NGUITools.AddChild(gameObject, labelPrefab);
            if (go == null)
            {
                return null;
            }
            go.transform.localPosition += Vector3.down * curWritePositon;
            return go.GetComponent<UILabel>();
        }
    }
}

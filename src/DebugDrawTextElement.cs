/*
 * Draws a text label from OnGUI on every GUI pass while it stays queued. It places the label
 * relative to a screen point whose y counts up from the bottom, and it creates no Vectrosity
 * object, so it needs no create or destroy hook.
 */
using UnityEngine;

public class DebugDrawTextElement : DebugDrawElement {

    public TextAnchor textAnchor;
    public string text = string.Empty;
    public int textSize = 9;
    public float thickness = 1.0f;
    public Vector2 screenPosition = Vector2.zero;
    public Vector2 dimensions = Vector2.zero;
    public Color color = Color.white;

    public static DebugDrawElementFactory<DebugDrawTextElement> Factory = new DebugDrawElementFactory<DebugDrawTextElement>();

    public override void OnGUI() {
        GUI.color = color;

        // A copy, so the shared Label style keeps its own size and alignment.
        GUIStyle style = new GUIStyle(GUI.skin.GetStyle("Label"));

        style.fontSize = textSize;
        style.alignment = textAnchor;

        Vector2 textDimensions = dimensions;
        // Zero dimensions means fit the rect to the text, measured with the copied style so that
        // textSize counts.
        if(dimensions == Vector2.zero) {
            textDimensions = style.CalcSize(new GUIContent(text));
        }

        // Shifts the rect so screenPosition lands on the anchor: centre anchors move left by half
        // the width and right anchors by the full width, middle anchors move up by half the height
        // and lower anchors by the full height. For a 100×20 label anchored MiddleRight, the shift
        // is (-100, -10).
        Vector2 anchorAdjustment = Vector2.zero;
        if(textAnchor == TextAnchor.UpperCenter || textAnchor == TextAnchor.MiddleCenter || textAnchor == TextAnchor.LowerCenter) {
            anchorAdjustment.x -= textDimensions.x / 2.0f;
        } else if(textAnchor == TextAnchor.UpperRight || textAnchor == TextAnchor.MiddleRight || textAnchor == TextAnchor.LowerRight ) {
            anchorAdjustment.x -= textDimensions.x / 1.0f;
        }

        if(textAnchor == TextAnchor.LowerCenter || textAnchor == TextAnchor.LowerLeft || textAnchor == TextAnchor.LowerRight ) {
            anchorAdjustment.y -= textDimensions.y / 1.0f;
        } else if(textAnchor == TextAnchor.MiddleCenter || textAnchor == TextAnchor.MiddleLeft || textAnchor == TextAnchor.MiddleRight ) {
            anchorAdjustment.y -= textDimensions.y / 2.0f;
        }

        // GUI y runs downward, so y is flipped against Screen.height: y = 30 on a 600-pixel-high
        // screen puts the rect's top at 570 before the anchor shift.
        Rect drawRect = new Rect(screenPosition.x, Screen.height - screenPosition.y, textDimensions.x, textDimensions.y);
        drawRect.center += anchorAdjustment;
        GUI.Label(drawRect, text, style);
    }
}

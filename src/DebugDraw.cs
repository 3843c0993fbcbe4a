/*
 * Usage Examples:
 *
 * DebugDraw.DrawLine(Vector3.zero, Vector3.one * 2.0f); // Draws a 'yellow' line from the world origin (0,0,0) to 2,2,2                            
 * DebugDraw.DrawLine(Vector3.zero, Vector3.one * 2.0f, Color.green); // Draws a 'green' line
 *
 * DebugDraw.DrawCircle(Vector3.zero); // Draws a 'yellow' circle at world origin, with radius 1
 * DebugDraw.DrawCircle(Vector3.zero, 3.0f); // Draws a 'yellow' circle at world origin, with radius 3
 *
 * DebugDraw.DrawBox(Vector3.zero, Vector3.one); // Draws a box around world origin 1 unit wide
 * DebugDraw.DrawBox(Vector3.zero, Vector3.one, Quaternion.Euler(35,0,0)); // Draws the same box tilted 35 degrees around the x axis
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class DebugDraw : SingletonBehaviour<DebugDraw> {

#if UNITY_EDITOR
    public static bool Enabled = false;
#else
    public static bool Enabled = false;
#endif

    private static List<DebugDrawElement> debugElements = new List<DebugDrawElement>();
    static Color defaultDebugDrawColor = Color.yellow;

    protected override void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    public static void DrawLine(Vector3 startPos, Vector3 endPos) {
        DrawLine(startPos, endPos, defaultDebugDrawColor);
    }

    public static void DrawLine(Vector3 startPos, Vector3 endPos, Color color, float thickness = 1.0f, float lifespan = 0) {
        DebugDrawLineElement element = DebugDrawLineElement.Factory.Create();
        element.startPos = startPos;
        element.endPos = endPos;
        element.color = color;
        element.thickness = thickness;
        AddDebugDrawElement(element, lifespan);
    }

    public static void DrawCircle(Vector3 position) {
        DrawCircle(position, 1.0f);
    }

    public static void DrawCircle(Vector3 position, float radius) {
        DrawCircle(position, radius, Vector3.up);
    }

    public static void DrawCircle(Vector3 position, float radius, Vector3 upVector) {
        DrawCircle(position, radius, upVector, defaultDebugDrawColor);
    }

    public static void DrawCircle(Vector3 position, float radius, Vector3 upVector, Color color, float thickness = 1.0f, float lifespan = 0) {
        DebugDrawCircleElement element = DebugDrawCircleElement.Factory.Create();
        element.position = position;
        element.radius = radius;
        element.upVector = (upVector.magnitude == 0) ? Vector3.up : upVector;
        element.color = color;
        element.thickness = thickness;
        AddDebugDrawElement(element, lifespan);
    }

    public static void DrawText(string text, Vector2 position) {
        DrawText(text, position, Vector2.zero, defaultDebugDrawColor);
    }

    public static void DrawText(string text, Vector2 screenPosition, Vector2 dimensions, Color color, int textSize = 9, TextAnchor textAnchor = TextAnchor.MiddleLeft, float thickness = 1.0f, float lifespan = 0) {
        DebugDrawTextElement element = DebugDrawTextElement.Factory.Create();
        element.text = text;
        element.thickness = thickness;
        element.textSize = textSize;
        element.screenPosition = screenPosition;
        element.dimensions = dimensions;
        element.color = color;
        element.textAnchor = textAnchor;
        AddDebugDrawElement(element, lifespan);
    }

    public static void DrawBox(Vector3 position, Vector3 size) {
        DrawBox(position, size, Quaternion.identity);
    }

    public static void DrawBox(Vector3 position, Vector3 size, Quaternion orientation) {
        DrawBox(position, size, orientation, defaultDebugDrawColor);
    }

    public static void DrawBox(Vector3 position, Vector3 size, Quaternion orientation, Color color, float thickness = 1.0f, 
        float lifespan = 0) {
        DebugDrawBoxElement element = DebugDrawBoxElement.Factory.Create();
        element.position = position;
        element.size = size;
        element.orientation = orientation;
        element.thickness = thickness;
        element.color = color;
        AddDebugDrawElement(element, lifespan);
    }

    public static void DrawPoint(Vector3 position) {
        DrawPoint(position, defaultDebugDrawColor);
    }

    public static void DrawPoint(Vector3 position, Color color, float size = 4.0f, float lifespan = 0.0f) {
        DebugDrawPointElement element = DebugDrawPointElement.Factory.Create();
        element.position = position;
        element.color = color;
        element.size = size;
        AddDebugDrawElement(element, lifespan);
    }

    public static void DrawSphere(Vector3 position, float radius) {
        DrawSphere(position, radius, defaultDebugDrawColor);
    }

    public static void DrawSphere(Vector3 position, float radius, Color color, float thickness = 1.0f, float lifespan = 0.0f) {
        DebugDrawSphereElement element = DebugDrawSphereElement.Factory.Create();
        element.position = position;
        element.radius = radius;
        element.color = color;
        element.thickness = thickness;
        AddDebugDrawElement(element, lifespan);
    }

    public static void DrawCollider(UnityEngine.Collider collider) {
        DrawBox(collider, defaultDebugDrawColor);
    }


    public static void DrawBox(UnityEngine.Collider collider, Color color, float thickness = 1.0f, float lifespan = 0) {
        DebugDrawColliderElement element = DebugDrawColliderElement.Factory.Create();
        element.collider = collider;
        element.thickness = thickness;
        element.color = color;
        AddDebugDrawElement(element, lifespan);
    }

    private static void AddDebugDrawElement(DebugDrawElement element, float lifespan) {
        element.lifespan = lifespan;
        element.createdTime = UnityEngine.Time.time;
        element.OnCreated();
        debugElements.Add(element);
    }

    void FixedUpdate() {
        List<DebugDrawElement> removedElements = new List<DebugDrawElement>();
        
        foreach(DebugDrawElement element in debugElements) {
            if (element.lifespan == 0 && element.framesActive > 0) {
                removedElements.Add(element);
            } else if (UnityEngine.Time.time > element.createdTime + element.lifespan) {
                removedElements.Add(element);
            }
            element.framesActive ++;
        }

        foreach (DebugDrawElement element in removedElements) {
            element.Release();
        }

        debugElements.RemoveAll(element => removedElements.Contains(element));
    }

    void OnGUI() {
        foreach (DebugDrawElement element in debugElements) {
            element.OnGUI();
        }
    }
}

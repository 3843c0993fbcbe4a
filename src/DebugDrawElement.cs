/*
 * Base class for queued debug shapes, plus a generic factory. Create builds a new T and stores
 * itself in the element, so Release can run the element's OnDestroyed hook and hand it back to
 * that factory, whose Release does nothing.
 */
using UnityEngine;

public abstract class DebugDrawElement {

    public IDebugDrawElementFactory factory;

    public float createdTime;
    public float lifespan;
    public int framesActive;

    public virtual void OnCreated() {
    }

    public virtual void OnDestroyed() {
    }

    public virtual void OnRender() {
    }

    public virtual void OnGUI() {
    }

    /// <summary>
    /// Expects factory to be set, as Create does.
    /// </summary>
    public void Release() {
        OnDestroyed();
        this.factory.Release(this);
    }
}

public class DebugDrawElementFactory <T> : IDebugDrawElementFactory where T : DebugDrawElement, new() {

    public T Create() {
        T newElement = new T();
        newElement.factory = this;
        return newElement;
    }

    public void Release(DebugDrawElement element) {
    }
}

/*
 * Base for menu panels that carry a result callback; SetData stores it, and subclasses such as
 * InfoScreen override SetData and call this first.
 */
using UnityEngine;

public class MenuScreen : MonoBehaviour
{
    public delegate void ResultDelegate( bool result );

    public struct screenData
    {
        public ResultDelegate resultDelegate;
        public string text;
    }

    protected ResultDelegate m_resultDelegate;

    public virtual void SetData( screenData data )
    {
        m_resultDelegate = data.resultDelegate;
    }
}

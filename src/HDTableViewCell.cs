/*
 * Base cell component whose identifier defaults to its runtime class name, with an overridable
 * height hook and GameObject show, hide and destroy helpers.
 */
using UnityEngine;

public class HDTableViewCell : MonoBehaviour {

    public HDTableViewCell(){}

    public virtual string Identify()
    {
        return this.GetType().Name;
    }

    public virtual void SetHeight(float height)
    {

    }

    public bool IsActive
    {
        get { return gameObject.activeInHierarchy; }
        
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void Destroy()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

}

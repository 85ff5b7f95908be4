/*
 * Handles mouse input while a level is running. On press, a 2D raycast at the pointer shows a
 * click particle and either starts dragging an object tagged "Item" or remembers any other hit
 * object. While the button is held, the dragged object follows the pointer in x and y. On release,
 * the Item is triggered and then either dies or snaps back, and a remembered object is passed to
 * LevelFrame.ClickInteract. Input over UI is ignored, and click particles are taken from a scene
 * pool before falling back to loading a prefab.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Gravity
{
	public class RaycastDetection : MonoBehaviour
	{
	    /// <summary>
	    /// Object being dragged; set on press over an Item and cleared on release.
	    /// </summary>
	    private GameObject moveObj;
	    private GameObject selectObj;
	    /// <summary>
	    /// Where the dragged object started, restored on release if it survives.
	    /// </summary>
	    private Vector3 iniPos;
	    private Vector3 startPos;

	    private Transform pool;

	    private void Start()
	    {
	        // Requires a scene object named "ParticalPool" at Start; without one, Find returns
	        // null and this line throws.
	        pool = GameObject.Find("ParticalPool").transform;
	    }

	    private void Update()
	    {
	        // This also skips the release block, so a release over UI leaves moveObj and selectObj
	        // set until a later release off the UI.
	        if (IsTouchedUI())
	        {
	            return;
	        }

	        if (!GameController.Instance.IsStart() || GameController.Instance.IsEnd())
	            return;

	        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
	        {
	            startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	            // A zero-length cast returns the collider containing the point.
	            var hit = Physics2D.Raycast(startPos, Vector2.zero);
	            if (hit.collider)
	            {
	                ShowClickPartical(hit.point);
	                if (hit.collider.CompareTag("Item"))
	                {
	                    moveObj = hit.collider.gameObject;
	                    iniPos = moveObj.transform.position;
	                }
	                else
	                {
	                    selectObj = hit.collider.gameObject;
	                }

	            }
	        }

	        if (Input.GetMouseButton(0) && moveObj != null)
	        {
	            var curPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	            // Exact comparison with the press position, so the object does not jump to the
	            // pointer until the pointer has moved.
	            if (!curPos.Equals(startPos))
	            {
	                var z = moveObj.transform.position.z;
	                moveObj.transform.position = new Vector3(curPos.x, curPos.y, z);
	            }
	        }

	        if (Input.GetMouseButtonUp(0))
	        {
	            if (moveObj != null)
	            {
	                // A dragged object without an Item component is simply released where it lies.
	                Item item = moveObj.GetComponent<Item>();
	                if (item != null)
	                {
	                    item.ItemTrigger();
	                    if (item.IsDeath)
	                    {
	                        item.Death();
	                    }
	                    else
	                    {
	                        moveObj.transform.position = iniPos;
	                    }
	                }
	                moveObj = null;
	            }

	            if (selectObj != null)
	            {
	                LevelFrame.Instance.ClickInteract(selectObj);
	                selectObj = null;
	            }
	        }
	    }

	    private void ShowClickPartical(Vector2 position)
	    {
	        // Places the particle at z = 10.
	        var pos = new Vector3(position.x, position.y, 10);
	        if (pool.childCount > 0)
	        {
	            // Reuses the first pooled child; detaching it removes it from the pool, so the
	            // next click takes a different child.
	            Transform pooled = pool.GetChild(0);
	            pooled.gameObject.SetActive(true);
	            pooled.SetParent(null);
	            pooled.position = pos;
	            return;
	        }

	        var partical = Resources.Load<GameObject>("Click");
	        GameObject clone = Instantiate(partical, pos, Quaternion.identity);
	        // Uses the prefab's name so the clone does not carry Unity's "(Clone)" suffix.
	        clone.name = partical.name;

	    }

	    private bool IsTouchedUI()
	    {
	        bool touchStatus = false;

	        if (Application.isMobilePlatform)
	        {
	            // On mobile, only the first touch is checked against the UI.
	            if (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
	            {
	                touchStatus = true;
	            }
	        }
	        else
	        {
	            if (EventSystem.current.IsPointerOverGameObject())
	            {
	                touchStatus = true;
	            }
	        }
	        return touchStatus;
	    }
	}
}

/*
 * Handles placing an inventory item in the world. Place removes one item, spawns it from the pool
 * and calls TurnOn, whose Placing coroutine moves the preview every frame. The preview snaps onto
 * a matching PlaceItem when CheckCombines finds one, and otherwise rests on the highest surface
 * under the camera's aim. AcceptPlaceItem validates the spot, commits the item, then either ends
 * or spawns the next copy if stock remains. TurnOff stops the coroutine, despawns the preview and
 * by default returns the item to the inventory. CheckCombines writes the combine target fields,
 * and AcceptPlaceItem reads them.
 */
using System.Collections;
using System.Linq;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
public class PlacingItemSystem : MonoBehaviour
{
	/// <summary>
	/// Reach in world units of the camera rays used for snapping and for free placement.
	/// </summary>
	private const float MaxLegth = 15f;
 
	public static PlacingItemSystem Instance;
	public bool isDebug;
	public Image itemIcon;
	public Text itemText;
	public bool isCombinable;
	public bool combined;
 
	public GameObject placingItem;

	private PlaceItem _placeData;
	private Vector3 _itemSize;
	private Vector3 _itemPos;

	private IEnumerator _placing;

	private MeshRenderer meshRend;
	private Material goodMaterial;
	private Material badMaterial;

	public Shader badShader;

	private void Awake()
	{
		Instance = this;
	}

	public void Place(int ID)
	{
		TurnOff();
		InventoryDB.inventoryDB.RemoveItem(ID, 1);
		TurnOn(SmartPool.Instance.Spawn(ID, Vector3.zero, Quaternion.identity));
	}

	/// <summary>
	/// Results of the last CheckCombines call, reset at its start and passed to MatrixManager when
	/// a matrix part is accepted.
	/// </summary>
	int hitedMatrixId = 0;
	PlaceItem rootPlaceItem = null;
	Vector2 deltaMatrix = Vector2.zero;
	/// <summary>
	/// Takes the first hit in the array whose PlaceItem, on the collider or a parent, has a name
	/// listed in combineName. Physics.RaycastAll does not sort its hits by distance. On a match it
	/// copies that item's position and its rotation plus deltaRotation onto the preview, records
	/// pointDelta and the root's matrix id, and returns true.
	/// </summary>
	bool CheckCombines()
	{
		hitedMatrixId = 0;
		rootPlaceItem = null;
		deltaMatrix = Vector2.zero;
		foreach (var hit in Physics.RaycastAll(Camera.main.transform.position, Camera.main.transform.forward, MaxLegth))
		{
			PlaceItem pi = hit.collider.GetComponent<PlaceItem>();
			if (pi == null)
			{
				pi = hit.collider.GetComponentInParent<PlaceItem>();
				if (pi == null)
					continue;
			}
			// Matches by comparing the string form of each combineName entry with the hit item's
			// name from DB_Core.IdToName.
			if (!_placeData.combineName.Exists(q => q.ToString() == DB_Core.IdToName(pi.id)))
				continue;
			placingItem.transform.position = pi.transform.position;
			placingItem.transform.rotation = pi.transform.rotation * Quaternion.Euler(pi.deltaRotation);
			deltaMatrix = pi.pointDelta;

			// The matrix root is the first PlaceItem found under the hit's root transform, which
			// may be a different object from pi.
			rootPlaceItem = hit.transform.root.GetComponentInChildren<PlaceItem>();
			hitedMatrixId = rootPlaceItem.matrixId;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Casts down from just above the top of the preview's box over its full height. It returns
	/// true if the cast meets another PlaceItem with the same id. Example: centre y 0.5 and height
	/// 1 start the cast 1.01 above the pivot, with length 1.
	/// </summary>
	bool CheckCollisions(Vector3 objectSize)
	{
		return (from rhit in Physics.RaycastAll(placingItem.transform.position + 1.01f * Vector3.up * (_itemPos.y + objectSize.y / 2), Vector3.down, objectSize.y)
						where rhit.transform != placingItem.transform
						select rhit.transform.GetComponent<PlaceItem>() into plItem where plItem && plItem.id == _placeData.id
						select plItem).Any();
	}
	/// <summary>
	/// Loops until placingItem is cleared. The first yield delays the first move by one frame, and
	/// combine snapping takes precedence over free placement.
	/// </summary>
	IEnumerator Placing(Vector3 objectSize)
	{
		
		Transform player = PlayerStats.instance.transform;
		yield return null;

		while (placingItem != null)
		{
			bool placed = false;
			if (!CheckCombines())
			{
				foreach (var camHit in Physics.RaycastAll(Camera.main.transform.position, Camera.main.transform.forward, MaxLegth))
				{
					// Uses the first non-trigger hit in the returned array as the aim point.
					if (!camHit.collider.isTrigger)
					{
						float maxY = float.NegativeInfinity;
						RaycastHit maxRH = new RaycastHit();
						// Items without normalize box-cast their half size down from 3 units above
						// the aim point. Normalized items use a thin ray instead. Both keep the
						// highest hit that is neither a trigger nor the player.
						if (!_placeData.normalize)
						{
							foreach (var rhit in Physics.BoxCastAll(camHit.point + 3 * Vector3.up, objectSize / 2, Vector3.down))
							{
								if (rhit.collider.isTrigger)
									continue;
								if (rhit.collider == PlayerStats.instance.GetComponent<Collider>())
									continue;
								if (rhit.point.y > maxY)
									maxRH = rhit;
								maxY = (rhit.point.y > maxY) ? rhit.point.y : maxY;
							}
						}
						else
						{
							foreach (var rhit in Physics.RaycastAll(camHit.point + 3 * Vector3.up, Vector3.down))
							{
								if (rhit.collider.isTrigger)
									continue;
								if (rhit.collider == PlayerStats.instance.GetComponent<Collider>())
									continue;
								if (rhit.point.y > maxY)
									maxRH = rhit;
								maxY = (rhit.point.y > maxY) ? rhit.point.y : maxY;
							}

						}
						placingItem.transform.position = new Vector3(camHit.point.x, maxY, camHit.point.z); 
						if (_placeData.normalize)
						{

							// Normalized items first align their up axis to the surface normal,
							// then add the player's rotation on top.
							placingItem.transform.up = maxRH.normal;
							placingItem.transform.rotation *= player.rotation;
						}
						else
						{
							placingItem.transform.rotation = player.rotation;
						}
						placed = true;
						break;
					}
				}

				if (!placed)
				{
					// With nothing solid within reach, the preview floats 10 units in front of the
					// player.
					placingItem.transform.position = player.position + player.forward * 10;
				}

			}

			
				// The result is ignored here. The call is made for its side effect of tinting the
				// preview.
				IsHightDifference();
			
			
			yield return null;
		}
		Debug.Log("placingItem == null");

	}
	/// <summary>
	/// Returns false when the check is disabled. Otherwise it casts along the item's down axis from
	/// position plus rayOffSet, for up to maxHeightDif. Any hit other than the item itself keeps
	/// the good material and returns false. No such hit applies the bad material and returns true.
	/// </summary>
	bool IsHightDifference()
	{
		if (!_placeData.isCheckDif)
			return false;
		Vector3 position = placingItem.transform.position + _placeData.rayOffSet;
		
		if (meshRend)
			meshRend.material = goodMaterial;
		if (Physics.RaycastAll(position, -placingItem.transform.up, _placeData.maxHeightDif).Any(minHit => minHit.transform != placingItem.transform)) return false;
		
		if (meshRend)
			meshRend.material = badMaterial;
		return true;
	}

	public void TurnOn(GameObject item)
	{
		placingItem = item;
		// The size and centre come from a BoxCollider on the item, or from the first one in its
		// children. The size is then rotated about X by that collider's rotation.
		_placeData = item.GetComponent<PlaceItem>();
		combined = false;

		BoxCollider bc;
		if ((bc = item.GetComponent<BoxCollider>()) != null)
		{
			_itemSize = bc.size;
		}
		else
		{
			_itemSize = (bc = item.GetComponentInChildren<BoxCollider>()).size;
		}

		if ((bc = item.GetComponent<BoxCollider>()) != null)
		{
			_itemPos = bc.center;
		}
		else
		{
			_itemPos = (bc = item.GetComponentInChildren<BoxCollider>()).center;
		}
		_itemSize = RotateVector3_X(_itemSize, bc.transform.rotation);

		InterfaceController.Instance.LockAttack(true);
		InterfaceController.Instance.SetActivePanel(InterfaceController.panelType.placing);
		if (_placeData.isCheckDif)
		{
			meshRend = placingItem.GetComponent<MeshRenderer>();
			if (meshRend != null)
			{
				goodMaterial = meshRend.material;
				// The bad look is a copy of the original material with badShader swapped in.
				badMaterial = new Material(goodMaterial) { shader = badShader };
			}
		}
		// The enumerator is kept so that TurnOff and AcceptPlaceItem can stop this exact
		// coroutine.
		_placing = Placing(_itemSize);

		StartCoroutine(_placing);
	}

	public void TurnOff(bool add = true)
	{
		// Does nothing when no placement is running, so Place can call it unconditionally first.
		if (_placing == null)
			return;
		InterfaceController.Instance.LockAttack(false);

		StopCoroutine(_placing);
		_placing = null;
		if (placingItem != null)
		{
			SmartPool.Instance.Despawn(placingItem);
		}
		// By default the preview's count is returned to the inventory. AcceptPlaceItem passes
		// false after a successful final placement.
		if (add)
			InventoryDB.inventoryDB.AddItem(_placeData.id, _placeData.count);
		placingItem = null;
	}

	public void AcceptPlaceItem()
	{
		// The checks run in this order: height, same-item collision, then the combine requirement.
		// Only the last one shows an error dialog.
		if (_placeData.isCheckDif)
			if (IsHightDifference())
			{
				Debug.LogWarning("IsHightDifference Too Much");
				return;
			}
		if (_placeData.isCheckCollisions)
			if (CheckCollisions(_itemSize))
			{
				Debug.LogWarning("CheckCollisions ");
				return;
			}
		if (_placeData.requierCombine)
			if (!CheckCombines())
			{
				ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CantPlace, ErrorDialog.ActionType.onlyCansel);
				return;
			}


		_placeData.Place();
		// Matrix parts are registered with the combine data found above. Other items go into the
		// save list.
		if (_placeData.isMatrixPart)
		{
			Debug.LogWarning("DELTA_" + deltaMatrix);
			MatrixManager.instance.NewElement(rootPlaceItem, _placeData, hitedMatrixId, deltaMatrix);
		}
		else
			SaveController.instance.objects.Add(placingItem);

		SoundSystem.instance.PlayOneshot(SoundSystem.instance.placeSound, 1f);


		// The placed copy was already removed from stock when its preview spawned, so this count
		// is what remains.
		int allCount = InventoryDB.inventoryDB.GetRecord(_placeData.id).count;
		if (allCount < 1)
		{
			placingItem = null;
			TurnOff(false);
		}
		else
		{
			InventoryDB.inventoryDB.RemoveItem(_placeData.id,1);
			// The next copy is loaded by item name from Resources; TurnOn is called without a
			// TurnOff first, so the running coroutine is stopped here before it is replaced.
			StopCoroutine(_placing);
			TurnOn(placingItem = SmartPool.Instance.Spawn(Resources.Load("Items/" + DB_Core.IdToName(_placeData.id)) as GameObject));
			_placeData = placingItem.GetComponent<PlaceItem>();
		}


	}

	public void CancelPlaceItem()
	{
		TurnOff();
	}

	/// <summary>
	/// Rotates about the X axis only, using the rotation's Euler x angle in degrees. Example: at
	/// 90° the vector (1,2,3) becomes (1,3,-2).
	/// </summary>
	static Vector3 RotateVector3_X(Vector3 vector, Quaternion rotation)
	{
		Vector3 result = Vector3.one;
		result.x = vector.x;
		result.y = vector.y * Mathf.Cos(rotation.eulerAngles.x / 180 * Mathf.PI) + vector.z * Mathf.Sin(rotation.eulerAngles.x / 180 * Mathf.PI);
		result.z = -vector.y * Mathf.Sin(rotation.eulerAngles.x / 180 * Mathf.PI) + vector.z * Mathf.Cos(rotation.eulerAngles.x / 180 * Mathf.PI);

		return result;
	}

}

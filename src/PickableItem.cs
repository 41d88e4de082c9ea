/*
 * A food item. When a Player-tagged collider touches its trigger, it reports its type to the
 * EatingController, removes itself and makes the Rat eat.
 */
using UnityEngine;

public class PickableItem : MonoBehaviour
{
	public enum ItemType { Meat, Bread, Cheese, Carrot};
	public ItemType type;

	private Generator _generator;
	private Rat _relativeMovement;

	[SerializeField]
	private EatingController _controller;


	private void Start()
	{
		_generator = FindObjectOfType<Generator>();
		_relativeMovement = FindObjectOfType<Rat>();
		
		// Falls back to a scene lookup when no controller is set in the inspector.
		if(_controller==null)
		{
			_controller = FindObjectOfType<EatingController>();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			_controller.Eaten(type);
			DestroyObject(this.gameObject);
			other.GetComponentInParent<Rat>().Eat();
		}
	}

}

/*
 * Shows or hides one panel from the inspector list by index, and returns the requested state.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelScript : MonoBehaviour
{
   [SerializeField]
   private List<GameObject> _panels;
 
   public bool Panel(int index, bool active)
   {
       _panels[index].SetActive(active);
       return active;
   }

}

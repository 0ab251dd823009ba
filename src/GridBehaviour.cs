/*
 * Runs one cell of a hexagonal power grid; shortly after setup the cell finds its six neighbours
 * with point physics probes, and opposite slots (1-4, 2-5, 3-6) are linked both ways. The Main
 * cell spawns empty cells around itself and, once a second, floods a pulse depth-first through
 * every non-empty, non-Main cell it can reach. Each visited cell is recorded in
 * SpaceStation.instance.AllGridParts and refreshes its link visuals. A powered cell that goes a
 * second without being reached starts its ship component's self-destruct. An Empty cell with no
 * ship component and no non-empty neighbour destroys itself once a second has passed since its
 * setup.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridBehaviour : MonoBehaviour 
{
	/// <summary>
	/// Component this cell powers: the Core on the same object for Main, or the matching component
	/// of the object passed to Setup for the other powered types; OnDestroyed clears it.
	/// </summary>
	public ShipComponent ShipComponent { get; private set; }
	public GameObject MouseCollider;
	public Material GridSelected;
	public Material GridUnselected;
	/// <summary>
	/// Selects the Setup branch and the rules Update applies; Empty cells take no part in either
	/// the pulse flood or the self-destruct check.
	/// </summary>
	public eGridType GridType = eGridType.Empty;	
	/// <summary>
	/// Seconds a highlight set by OnMouseOverGrid lasts without another call.
	/// </summary>
	public float DeselectTime = 0.1f;
	private float _connectionDelay = 0.4f;
	/// <summary>
	/// Seconds a powered cell may go without a pulse before its component self-destructs.
	/// </summary>
	private float _checkPulseDelay = 1f;
	/// <summary>
	/// For Main this is the pulse period; for Empty it is the grace period after setup before an
	/// isolated cell is removed.
	/// </summary>
	private float _sendPulseDelay = 1f;
	private float CurrentDeselectTime = 0;
	/// <summary>
	/// Prefab that ExpandGrid uses as a temporary parent for the spawned ring; it is destroyed once
	/// the children have moved under the station.
	/// </summary>
	public GameObject newGameObject;
	/// <summary>
	/// Marker transforms at the six neighbour positions, each probed by MakeNewGridConnections with
	/// a 0.01-radius sphere.
	/// </summary>
	public GameObject ConnectionCheck1;
	public GameObject ConnectionCheck2;
	public GameObject ConnectionCheck3;
	public GameObject ConnectionCheck4;
	public GameObject ConnectionCheck5;
	public GameObject ConnectionCheck6;
	/// <summary>
	/// Per-side link visuals: SetupVisuals shows them toward non-empty neighbours and
	/// CleanUpVisuals hides them all.
	/// </summary>
	public GameObject ConnectionVisual1;
	public GameObject ConnectionVisual2;
	public GameObject ConnectionVisual3;
	public GameObject ConnectionVisual4;
	public GameObject ConnectionVisual5;
	public GameObject ConnectionVisual6;
	/// <summary>
	/// Prefab spawned by ExpandGrid in each vacant neighbour slot.
	/// </summary>
	public GameObject GirdPart;
	/// <summary>
	/// Neighbour cells by slot; slots n and n+3 face opposite ways. A destroyed neighbour compares
	/// equal to null under Unity's overloaded equality, so every check here treats it as absent.
	/// </summary>
	public GameObject Connection1;
	public GameObject Connection2;
	public GameObject Connection3;
	public GameObject Connection4;
	public GameObject Connection5;
	public GameObject Connection6;
	public AudioClip ConnectGridSound;

	/// <summary>
	/// Time the connection delay is counted from; only the Empty branch of Setup sets it, so other
	/// types keep 0.
	/// </summary>
	private float _currentConnectionDelay;
	/// <summary>
	/// Set at the start of MakeNewGridConnections so probing happens only once per cell.
	/// </summary>
	private bool _makeConnections;

	/// <summary>
	/// Time of the last pulse-check reset; a neighbour's SendPulse also sets it when the pulse
	/// reaches this cell.
	/// </summary>
	public float CurrentCheckPulseDelay;
	/// <summary>
	/// Set by the flood when it reaches this cell and cleared by Update when the check interval
	/// passes.
	/// </summary>
	public bool ReceivedPulse;
	/// <summary>
	/// For Main, the time of the last pulse; for Empty, the setup time, which is never renewed.
	/// </summary>
	private float _currentSendPulseDelay;
	/// <summary>
	/// Visited flag for the current flood: the neighbour that reaches this cell sets it so no other
	/// path enters again, and this cell's next Update clears it.
	/// </summary>
	public bool RecieveNewPulse;
	private bool WaitOneFrame;
	
	void Start () 
	{
		Setup();
	}
	
	/// <summary>
	/// Start calls this with no argument; callers can call it again with the object whose component
	/// a powered type should link to. Only the Empty branch starts the connection and send timers,
	/// so a Main cell probes neighbours once Time.time passes 0.4 s and sends its first pulse once
	/// it passes 1 s. Every branch restarts the pulse-check timer.
	/// </summary>
	public void Setup(GameObject shipComponentObj = null)
	{
		if (GridType == eGridType.Main)
		{
			SetupMain();
		}
		else if (GridType == eGridType.Turret1)
		{
			SetupTurret1(shipComponentObj);
		}
		else if (GridType == eGridType.Turret2)
		{
			SetupTurret2(shipComponentObj);
		}
		else if (GridType == eGridType.Turret3)
		{
			SetupTurret3(shipComponentObj);
		}
		else if (GridType == eGridType.Shield)
		{
			SetupShield( shipComponentObj );
		}
		else if (GridType == eGridType.Energy)
		{
			SetupEnergy( shipComponentObj );
		}
		else if (GridType == eGridType.Empty)
		{	
			_currentConnectionDelay = Time.time;
			_currentSendPulseDelay = Time.time;
		}

		CurrentCheckPulseDelay = Time.time;
	}

	// Ship component destroyed
	public void OnDestroyed()
	{
		// Main power grid destroyed, game over!
		if (GridType == eGridType.Main)
		{
			Debug.Log( "Game over" );
		}

		// As Empty, the cell leaves the pulse flood and the self-destruct check; with
		// ShipComponent now null, Update's isolation check may then remove it.
		GridType = eGridType.Empty;
		ShipComponent = null;

		CleanUpVisuals();
	}

	// Clean up PowerGrid visuals to 0
	private void CleanUpVisuals()
	{	
		ConnectionVisual1.SetActive(false);
		ConnectionVisual2.SetActive(false);
		ConnectionVisual3.SetActive(false);
		ConnectionVisual4.SetActive(false);
		ConnectionVisual5.SetActive(false);
		ConnectionVisual6.SetActive(false);
	}

	/// <summary>
	/// Highlights any cell except Main and stamps the time; Update reverts the material once
	/// DeselectTime passes, so callers must repeat this every frame while the pointer stays over
	/// the cell.
	/// </summary>
	public void OnMouseOverGrid()
	{
		if (GridType != eGridType.Main)
		{
			MouseCollider.renderer.material = GridSelected;	
			CurrentDeselectTime = Time.time;
		}		
	}

	void Update ()
	{		
		// Example: with DeselectTime 0.1, a cell last hovered at t=5.00 turns unselected on the
		// first frame after t=5.10.
		if (CurrentDeselectTime < Time.time - DeselectTime)
		{
			MouseCollider.renderer.material = GridUnselected;
		}

		if (WaitOneFrame) //Used to let other grids know about it, without sending it right back!
		{
			RecieveNewPulse = false;
			WaitOneFrame = false;                  
		}

		// Connection timeout
		if(_currentConnectionDelay < Time.time - _connectionDelay)
		{	
			// Probing runs only once, yet later cells still get linked here, because their own
			// probe writes into this cell's opposite slot.
			if (_makeConnections == false)
			{
				MakeNewGridConnections();				
			}
		}

		// Check to se if we didn't receive a pulse and selfdestruct ship component if yes
		if( GridType != eGridType.Main && GridType != eGridType.Empty )
		{
			// Example: after a reset at t=3.0 with no pulse, self-destruct starts on the first
			// frame after t=4.0; if a pulse did arrive, the flag is cleared and a new one-second
			// window begins.
			if( CurrentCheckPulseDelay < Time.time - _checkPulseDelay )
			{
				if (!ReceivedPulse)
				{
					if( ShipComponent != null )
					{
						StartCoroutine( ShipComponent.SelfDestruct(true) );
					}
				}
				else
				{
					ReceivedPulse = false;
					CurrentCheckPulseDelay = Time.time;
				}
			}
		}
		
		// Send pulse timout
		if( GridType == eGridType.Main && _currentSendPulseDelay < Time.time - _sendPulseDelay )
		{
			// The flood below rebuilds the list from scratch, so after this frame it holds Main
			// and every powered cell reachable from it.
			SpaceStation.instance.AllGridParts.Clear();
			SendPulse();
			_currentSendPulseDelay = Time.time;
		}


		// Destroy grid if not connected to anything
		if (GridType == eGridType.Empty)
		{
			// Empty cells never renew this timer, so after the first second the check repeats
			// every frame.
			if (_currentSendPulseDelay < Time.time - _sendPulseDelay) 
			{
				bool connected = false;
				
				if (Connection1 != null && Connection1.GetComponent<GridBehaviour>().GridType != eGridType.Empty) 
				{
					connected = true;
				}
				
				if (Connection2 != null && Connection2.GetComponent<GridBehaviour>().GridType != eGridType.Empty) 
				{
					connected = true;
				}
				
				if (Connection3 != null && Connection3.GetComponent<GridBehaviour>().GridType != eGridType.Empty) 
				{
					connected = true;
				}
				
				if (Connection4 != null && Connection4.GetComponent<GridBehaviour>().GridType != eGridType.Empty) 
				{
					connected = true;
				}
				
				if (Connection5 != null && Connection5.GetComponent<GridBehaviour>().GridType != eGridType.Empty) 
				{
					connected = true;
				}
				
				if (Connection6 != null && Connection6.GetComponent<GridBehaviour>().GridType != eGridType.Empty) 
				{
					connected = true;
				}
				
				// A cell counts as connected when any neighbour is non-empty; holding a
				// ShipComponent also keeps it alive.
				if (!connected && ShipComponent == null) 
				{
					Destroy (gameObject);	
				}
			}
		}
	}

	/// <summary>
	/// Visits this cell, then recurses depth-first through slots 1 to 6 into each neighbour that is
	/// neither Empty nor Main and not yet visited. Before recursing, it marks that neighbour
	/// visited, powered and freshly checked, so loops in the grid end. WaitOneFrame delays clearing
	/// the visited flags until the next Update, after the whole flood has finished.
	/// </summary>
	private void SendPulse()
	{
		SetupVisuals();
		
		SpaceStation.instance.AllGridParts.Add( this );

		WaitOneFrame = true;

		if ( Connection1 != null && Connection1.GetComponent<GridBehaviour>().GridType != eGridType.Empty && Connection1.GetComponent<GridBehaviour>().GridType != eGridType.Main && Connection1.GetComponent<GridBehaviour>().RecieveNewPulse == false)
		{
			Connection1.GetComponent<GridBehaviour>().RecieveNewPulse = true;
			Connection1.GetComponent<GridBehaviour>().ReceivedPulse = true;
			Connection1.GetComponent<GridBehaviour>().CurrentCheckPulseDelay = Time.time;

			Connection1.GetComponent<GridBehaviour>().SendPulse();
		}

		if ( Connection2 != null && Connection2.GetComponent<GridBehaviour>().GridType != eGridType.Empty && Connection2.GetComponent<GridBehaviour>().GridType != eGridType.Main && Connection2.GetComponent<GridBehaviour>().RecieveNewPulse == false)
		{
			Connection2.GetComponent<GridBehaviour>().RecieveNewPulse = true;
			Connection2.GetComponent<GridBehaviour>().ReceivedPulse = true;
			Connection2.GetComponent<GridBehaviour>().CurrentCheckPulseDelay = Time.time;


			Connection2.GetComponent<GridBehaviour>().SendPulse();
		}

		if ( Connection3 != null && Connection3.GetComponent<GridBehaviour>().GridType != eGridType.Empty && Connection3.GetComponent<GridBehaviour>().GridType != eGridType.Main && Connection3.GetComponent<GridBehaviour>().RecieveNewPulse == false)
		{
			Connection3.GetComponent<GridBehaviour>().RecieveNewPulse = true;
			Connection3.GetComponent<GridBehaviour>().ReceivedPulse = true;
			Connection3.GetComponent<GridBehaviour>().CurrentCheckPulseDelay = Time.time;


			Connection3.GetComponent<GridBehaviour>().SendPulse();
		}

		if ( Connection4 != null && Connection4.GetComponent<GridBehaviour>().GridType != eGridType.Empty && Connection4.GetComponent<GridBehaviour>().GridType != eGridType.Main && Connection4.GetComponent<GridBehaviour>().RecieveNewPulse == false)
		{
			Connection4.GetComponent<GridBehaviour>().RecieveNewPulse = true;
			Connection4.GetComponent<GridBehaviour>().ReceivedPulse = true;
			Connection4.GetComponent<GridBehaviour>().CurrentCheckPulseDelay = Time.time;


			Connection4.GetComponent<GridBehaviour>().SendPulse();
		}

		if ( Connection5 != null && Connection5.GetComponent<GridBehaviour>().GridType != eGridType.Empty && Connection5.GetComponent<GridBehaviour>().GridType != eGridType.Main && Connection5.GetComponent<GridBehaviour>().RecieveNewPulse == false)
		{
			Connection5.GetComponent<GridBehaviour>().RecieveNewPulse = true;
			Connection5.GetComponent<GridBehaviour>().ReceivedPulse = true;
			Connection5.GetComponent<GridBehaviour>().CurrentCheckPulseDelay = Time.time;


			Connection5.GetComponent<GridBehaviour>().SendPulse();
		}

		if ( Connection6 != null && Connection6.GetComponent<GridBehaviour>().GridType != eGridType.Empty && Connection6.GetComponent<GridBehaviour>().GridType != eGridType.Main && Connection6.GetComponent<GridBehaviour>().RecieveNewPulse == false)
		{
			Connection6.GetComponent<GridBehaviour>().RecieveNewPulse = true;
			Connection6.GetComponent<GridBehaviour>().ReceivedPulse = true;
			Connection6.GetComponent<GridBehaviour>().CurrentCheckPulseDelay = Time.time;

			Connection6.GetComponent<GridBehaviour>().SendPulse();
		}
	}


	/// ///////////////////////////////////////////////////////////////////////////////
	/// SETUP INTERNAL
	/// ///////////////////////////////////////////////////////////////////////////////
	private void SetupMain()
	{
		// Main takes its component from its own object and at once surrounds itself with empty
		// cells.
		ShipComponent = GetComponent<Core>();
		ExpandGrid();
	}
	
	private void SetupEnergy(GameObject shipComponentObj)
	{
		// Each powered setup renames the cell by type, links to the matching component on the
		// given object and plays the expand sound.
		name = "GridPart_Energy";
		ShipComponent = shipComponentObj.GetComponent<Energy>();
		
		AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.CoreExpand );
	}
	
	private void SetupShield(GameObject shipComponentObj)
	{
		name = "GridPart_Shield";
		ShipComponent = shipComponentObj.GetComponent<Shield>();
		
		AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.CoreExpand );
	}
	
	private void SetupTurret1(GameObject shipComponentObj)
	{
		name = "GridPart_Turret1";
		ShipComponent = shipComponentObj.GetComponent<Turret>();
		
		AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.CoreExpand );
	}
	
	private void SetupTurret2(GameObject shipComponentObj)
	{
		name = "GridPart_Turret2";
		ShipComponent = shipComponentObj.GetComponent<Turret>();
		
		AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.CoreExpand );
	}
	
	private void SetupTurret3(GameObject shipComponentObj)
	{
		name = "GridPart_Turret3";
		ShipComponent = shipComponentObj.GetComponent<Turret>();
		
		AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.CoreExpand );
	}

	/// <summary>
	/// Spawns an empty cell in each vacant slot under a temporary parent placed at this cell.
	/// Rotating that parent to the station's rotation turns the ring about this cell; the children
	/// then move under the station and the parent is destroyed.
	/// </summary>
	public void ExpandGrid()
	{
		GameObject NewGird = Instantiate (newGameObject, transform.position, Quaternion.identity) as GameObject;

		// The offsets form a hexagon about 3.6 units out: slot 1 is (0,0,3.6), and slot 2 is
		// (3.1,0,1.8), whose length is sqrt(3.1²+1.8²) ≈ 3.58. Slots 4 to 6 are the negatives of 1
		// to 3, matching the opposite-slot links.
		if ( Connection1 == null )
		{
			GameObject newPart = Instantiate(GirdPart, transform.position + new Vector3(0,0,3.6f), Quaternion.identity) as GameObject;
			newPart.name = "GridPart_Empty";
			newPart.transform.parent = NewGird.transform;
		}
		
		if ( Connection2 == null )
		{
			GameObject newPart = Instantiate(GirdPart, transform.position + new Vector3(3.1f,0,1.8f), Quaternion.identity) as GameObject;
			newPart.name = "GridPart_Empty";
			newPart.transform.parent = NewGird.transform;
		}
		

		if ( Connection3 == null )
		{
			GameObject newPart = Instantiate(GirdPart, transform.position + new Vector3(3.1f,0,-1.8f), Quaternion.identity) as GameObject;
			newPart.name = "GridPart_Empty";
			newPart.transform.parent = NewGird.transform;
		}
		

		if ( Connection4 == null )
		{
			GameObject newPart = Instantiate(GirdPart, transform.position + new Vector3(0,0,-3.6f), Quaternion.identity) as GameObject;
			newPart.name = "GridPart_Empty";
			newPart.transform.parent = NewGird.transform;
		}
		

		if ( Connection5 == null )
		{
			GameObject newPart = Instantiate(GirdPart, transform.position + new Vector3(-3.1f,0,-1.8f), Quaternion.identity) as GameObject;
			newPart.name = "GridPart_Empty";
			newPart.transform.parent = NewGird.transform;
		}
		

		if ( Connection6 == null )
		{
			GameObject newPart = Instantiate(GirdPart, transform.position + new Vector3(-3.1f,0,1.8f), Quaternion.identity) as GameObject;
			newPart.name = "GridPart_Empty";
			newPart.transform.parent = NewGird.transform;
		}

		NewGird.transform.rotation = SpaceStation.instance.transform.rotation;
		
		// Children are copied to a list first because reparenting them while enumerating the
		// transform would change the set being walked.
		List<Transform> TempTransforms = new List<Transform>();
		
		foreach (Transform child in NewGird.transform) 
		{
			TempTransforms.Add(child);
		}
		
		for (int i = 0; i <= TempTransforms.Count - 1; i++ )
		{
			TempTransforms[i].parent = SpaceStation.instance.transform;
		}
		
		// Runs after every child has left, so destroying the parent removes only the parent
		// itself.
		DestroyImmediate(NewGird.gameObject);


	}

	/// <summary>
	/// Shows the link visual toward each non-empty neighbour and hides the rest. The connect sound
	/// plays only when a visual turns on, so later pulses stay silent for links already shown; only
	/// cells the pulse reaches run this.
	/// </summary>
	private void SetupVisuals()
	{
		
		if ( Connection1 != null && Connection1.GetComponent<GridBehaviour>().GridType != eGridType.Empty)
		{
			if (ConnectionVisual1.activeSelf == false)
			{
				ConnectionVisual1.SetActive(true);
				AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.CoreConnect );
			}
		}
		else
		{
			ConnectionVisual1.SetActive(false);
		}
		

		if ( Connection2 != null && Connection2.GetComponent<GridBehaviour>().GridType != eGridType.Empty)
		{
			if (ConnectionVisual2.activeSelf == false)
			{
				ConnectionVisual2.SetActive(true);
				AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.CoreConnect );
			}
		}
		else
		{
			ConnectionVisual2.SetActive(false);
		}        

		if ( Connection3 != null && Connection3.GetComponent<GridBehaviour>().GridType != eGridType.Empty)
		{
			if (ConnectionVisual3.activeSelf == false)
			{
				ConnectionVisual3.SetActive(true);
				AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.CoreConnect );
			}
		}
		else
		{
			ConnectionVisual3.SetActive(false);
		}        

		if ( Connection4 != null && Connection4.GetComponent<GridBehaviour>().GridType != eGridType.Empty)
		{
			if (ConnectionVisual4.activeSelf == false)
			{
				ConnectionVisual4.SetActive(true);
				AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.CoreConnect );
			}
		}
		else
		{
			ConnectionVisual4.SetActive(false);
		}        

		if ( Connection5 != null && Connection5.GetComponent<GridBehaviour>().GridType != eGridType.Empty)
		{
			if (ConnectionVisual5.activeSelf == false)
			{
				ConnectionVisual5.SetActive(true);
				AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.CoreConnect );
			}
		}
		else
		{
			ConnectionVisual5.SetActive(false);
		}        

		if ( Connection6 != null && Connection6.GetComponent<GridBehaviour>().GridType != eGridType.Empty)
		{
			if (ConnectionVisual6.activeSelf == false)
			{
				ConnectionVisual6.SetActive(true);
				AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.CoreConnect );
			}
		}
		else
		{
			ConnectionVisual6.SetActive(false);
		}
	}


	/// <summary>
	/// Probes the six marker points in slot order and links to the grid cell found at each, also
	/// writing this cell into that neighbour's opposite slot.
	/// </summary>
	private void MakeNewGridConnections()
	{
		_makeConnections = true;

		// queryCounter starts at 1 and each block increments it, so all six blocks run in sequence
		// within one call.
		int queryCounter = 1;

		if(queryCounter == 1)
		{
			// A 0.01-radius sphere hits only colliders covering the marker point; when several
			// grid colliders match, the last one in the array wins.
			Collider[] colliders = Physics.OverlapSphere(ConnectionCheck1.transform.position, 0.01f);
			for(int j = 0; j < colliders.Length;j++)
			{
				// The hit collider's parent must exist and hold the GridBehaviour; a root collider
				// is skipped.
				if (colliders[j].transform.parent && colliders[j].transform.parent.gameObject.GetComponent<GridBehaviour>() && colliders[j].transform.tag == "grid")
				{
					GridBehaviour _gScript = colliders[j].transform.parent.gameObject.GetComponent<GridBehaviour>();
					_gScript.Connection4 = gameObject;
					Connection1 = colliders[j].transform.parent.gameObject;

				}
			}
			queryCounter++;
		}

		if(queryCounter == 2)
		{
			Collider[] colliders = Physics.OverlapSphere(ConnectionCheck2.transform.position, 0.01f);
			for(int j = 0; j < colliders.Length;j++)
			{
				if (colliders[j].transform.parent && colliders[j].transform.parent.gameObject.GetComponent<GridBehaviour>() && colliders[j].transform.tag == "grid")
				{
					GridBehaviour _gScript = colliders[j].transform.parent.gameObject.GetComponent<GridBehaviour>();
					_gScript.Connection5 = gameObject;
					Connection2 = colliders[j].transform.parent.gameObject;

				}
			}
			queryCounter++;
		}
		
		if(queryCounter == 3)
		{
			Collider[] colliders = Physics.OverlapSphere(ConnectionCheck3.transform.position, 0.01f);
			for(int j = 0; j < colliders.Length;j++)
			{
				if (colliders[j].transform.parent && colliders[j].transform.parent.gameObject.GetComponent<GridBehaviour>() && colliders[j].transform.tag == "grid")
				{
					GridBehaviour _gScript = colliders[j].transform.parent.gameObject.GetComponent<GridBehaviour>();
					_gScript.Connection6 = gameObject;
					Connection3 = colliders[j].transform.parent.gameObject;

				}
			}
			queryCounter++;
		}
		
		if(queryCounter == 4)
		{
			Collider[] colliders = Physics.OverlapSphere(ConnectionCheck4.transform.position, 0.01f);
			for(int j = 0; j < colliders.Length;j++)
			{
				if (colliders[j].transform.parent && colliders[j].transform.parent.gameObject.GetComponent<GridBehaviour>() && colliders[j].transform.tag == "grid")
				{
					GridBehaviour _gScript = colliders[j].transform.parent.gameObject.GetComponent<GridBehaviour>();
					_gScript.Connection1 = gameObject;
					Connection4 = colliders[j].transform.parent.gameObject;

				}
			}
			queryCounter++;
		}
		
		if(queryCounter == 5)
		{
			Collider[] colliders = Physics.OverlapSphere(ConnectionCheck5.transform.position, 0.01f);
			for(int j = 0; j < colliders.Length;j++)
			{
				if (colliders[j].transform.parent && colliders[j].transform.parent.gameObject.GetComponent<GridBehaviour>() && colliders[j].transform.tag == "grid")
				{
					GridBehaviour _gScript = colliders[j].transform.parent.gameObject.GetComponent<GridBehaviour>();
					_gScript.Connection2 = gameObject;
					Connection5 = colliders[j].transform.parent.gameObject;

				}
			}
			queryCounter++;
		}
		
		if(queryCounter == 6)
		{
			Collider[] colliders = Physics.OverlapSphere(ConnectionCheck6.transform.position, 0.01f);
			for(int j = 0; j < colliders.Length;j++)
			{
				if (colliders[j].transform.parent && colliders[j].transform.parent.gameObject.GetComponent<GridBehaviour>() && colliders[j].transform.tag == "grid")
				{
					GridBehaviour _gScript = colliders[j].transform.parent.gameObject.GetComponent<GridBehaviour>();
					_gScript.Connection3 = gameObject;
					Connection6 = colliders[j].transform.parent.gameObject;

				}
			}
			queryCounter++;
		}
	}
}

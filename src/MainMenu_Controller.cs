/*
 * Runs a camera tour on the main menu. One index into CameraTargets picks the info panel that is
 * shown, the point the camera turns toward and the point its center glides to each frame. The info
 * button moves off the first target once. After that, the next and previous buttons step the index
 * within bounds, and their interactable state is refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu_Controller : MonoBehaviour {
	
	public Camera MMCamera;
	public GameObject CameraCenter;
	public GameObject[] CameraTargets;
	public GameObject[] InfoPanels;
	public float CameraSpeed = 3f;
	private int _CurrentTarget;
	public Transform previous;
	public Transform next;
	private bool InfoButtonPressed;
	
	void Start () {
		Init ();
	}
	
	public void Play()
	{
		Application.LoadLevel("Game");
	}
	
	private void Init()
	{
		InfoButtonPressed = false;
		// Both arrows start disabled and stay that way until the info button is pressed, because
		// ButtonsState runs only after that.
		next.GetComponent<Button>().interactable = false;
		previous.GetComponent<Button>().interactable = false;
		_CurrentTarget = 0;
	}
	
	public void OnInfoButton()
	{
		if(InfoButtonPressed == false)
		{
			InfoButtonPressed = true;
			// This runs once, and later presses do nothing.
			_CurrentTarget++;
		}
	}
	
	public void NextTarget()
	{
		if(_CurrentTarget < CameraTargets.Length-1)
		{
			_CurrentTarget++;
		}
		
		UpdatePanels();
	}
	
	public void PreviousTarget()
	{	
		if(_CurrentTarget > 0)
		{
			_CurrentTarget--;
		}
		UpdatePanels();
	}
	
	private void UpdatePanels()
	{
		for (int i = 0; i<InfoPanels.Length;i++)
		{
			InfoPanels[i].SetActive(false);
		}
		
		// InfoPanels is indexed by the target index, so it needs at least as many entries as
		// CameraTargets.
		InfoPanels[_CurrentTarget].SetActive(true);
	}
	
	private void ButtonsState()
	{
		if(_CurrentTarget < CameraTargets.Length-1)
		{
			next.GetComponent<Button>().interactable = true;
		}
		else
		{
			next.GetComponent<Button>().interactable = false;
		}
		if(_CurrentTarget > 0)
		{
			previous.GetComponent<Button>().interactable = true;
		}
		else
		{
			previous.GetComponent<Button>().interactable = false;
		}
	}
	
	void Update () 
	{
		UpdatePanels ();
		
		if(InfoButtonPressed)
		{
			ButtonsState();
		}
		
		//LookAtTarget
		Quaternion targetRotation = Quaternion.LookRotation(CameraTargets[_CurrentTarget].transform.position - MMCamera.transform.position);
		// A Slerp by deltaTime times speed eases the camera toward the target instead of snapping
		// it there.
		MMCamera.transform.rotation = Quaternion.Slerp(MMCamera.transform.rotation, targetRotation, Time.deltaTime * CameraSpeed);
		CameraCenter.transform.position = Vector3.Lerp(CameraCenter.transform.position, CameraTargets[_CurrentTarget].transform.position, 1f * Time.deltaTime);
	}
}

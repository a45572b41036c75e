using UnityEngine;
using System.Collections;

public class StationScript : MonoBehaviour {
	public GameObject peopleParent; //place where people are stored
	public GameObject idleParent; //no of points where ai stays idle
	public GameObject sittingParent;
	public int station; //store value of station
	public int spline; //store value of spline on which station lies.
	public GameObject[] walkingParent; // no of hard coding points for ai to walk
	private GameObject[] people;
	private int peopleWalk;
	private int peopleIdle;
	private int peopleSitting; // matches no of sitting posotion
	private int[] type; //information about type
	private int[] randomPosition;
	private int[] randomSitPosition;
	private int uniquePeople;
	private int totalPeople;
	private int state;
	private float distanceTrigger;
	private int maxPeople;
	GameObject[] idlePos = new GameObject[20], sittingPos = new GameObject[20];
	public static GameObject train;
	// Use this for initialization
	void Start () {
		maxPeople = 12;
		// Random.Range with int arguments excludes the upper bound, so this is always 3; the
		// sitting count is 3 or 4 and the crowd is 10 or 11 (upper bound maxPeople is excluded).
		peopleWalk = Random.Range(3,4); //rest of the people will be idling (one can fine tune this)
		peopleSitting = Random.Range (3,5);
		totalPeople = Random.Range(10,maxPeople);
		type = new int[totalPeople];
		people = new GameObject[totalPeople];
		randomPosition = new int[totalPeople];
		randomSitPosition = new int[peopleSitting];
		state = 0;
		uniquePeople = 9; // 1-9 is in level
		//populate all information in people list
		for(int i = 0; i<uniquePeople;i++){
			// Children AI0..AI8 must exist under peopleParent, and totalPeople must be at least
			// uniquePeople or this indexes past the array.
			people [i] = peopleParent.transform.FindChild ("AI" + i).gameObject;
		}
		//randomly instantiate more people from these people
		for(int count = uniquePeople; count<totalPeople; count++) {
			// The exclusive upper bound means the last template (AI8) is never cloned.
			people[count] = Instantiate(people[Random.Range(0,uniquePeople-1)]);
			people[count].transform.parent = peopleParent.transform;
		}
		//populate idle point instantiated in scene
		for(int count = 0; count < 20; count++){
			idlePos[count] = idleParent.transform.FindChild("cp"+count).gameObject;
		}
		for(int i = 0; i < sittingPos.Length; i++){
			sittingPos[i] = sittingParent.transform.FindChild("Sit"+i).gameObject;
		}
		// Each person gets a distinct idle point, so totalPeople must stay below idlePos.Length or
		// the picker never finishes.
		randomPosition = assignRandomPos(randomPosition.Length,idlePos.Length);
		randomSitPosition = assignRandomPos(randomSitPosition.Length,sittingPos.Length);
		//basic position assigned
		for(int i = 0; i < totalPeople;i++){
			people[i].transform.position = idlePos[randomPosition[i]].transform.position;
			people[i].transform.rotation = idlePos[randomPosition[i]].transform.rotation;
			people[i].SetActive(true);
			people[i].AddComponent<HumanMovement>().type = 3; //pasive
			people[i].GetComponent<HumanMovement>().point = idlePos[randomPosition[i]];
			type[i] = 3;
		}
		//assign type randomly according to count and place
		for(int i = 0; i <peopleWalk;){
			int randVal = Random.Range(0,totalPeople);
			if(type[randVal]==3) {
				i++;
				people[randVal].GetComponent<HumanMovement>().type = 1; //active
				// i is incremented before use, so walkingParent[0] is skipped and walkers take
				// entries 1..peopleWalk; the array needs peopleWalk+1 entries.
				people[randVal].GetComponent<HumanMovement>().path = walkingParent[i];
				type[randVal] = 1;
			}
		}
		// Sitters are drawn only from people still passive, after walkers are taken.
		for(int i = 0; i <peopleSitting;){
			int randVal = Random.Range(0,totalPeople);
			if(type[randVal]==3) {
				people[randVal].GetComponent<HumanMovement>().type = 2; //sitter
				people[randVal].GetComponent<HumanMovement>().point = sittingPos[randomSitPosition[i]];
				type[randVal] = 2;
				i++;
			}
		}
	}
	public void loadP(){
		for(int i=0;i<totalPeople;i++) people[i].GetComponent<HumanMovement>().isloaded = true;
		StartCoroutine(Loadppl());
	}
	// Update is called once per frame
	void Update () {
		// State 0 lasts one frame, so the L key is only read from the second frame on.
		if(state == 0) {state = 1;}
		if(state == 1 && Input.GetKeyDown(KeyCode.L)) loadP();
	}
	IEnumerator Loadppl(){ //removes HumanMovement script after five seconds
		// State 3 blocks further L presses while the five second wait runs.
		state = 3;
		yield return new WaitForSeconds(5f);
		peopleParent.SetActive(false);
		state = 2;
		for(int i = 0; i<totalPeople; i++) Destroy(people[i].GetComponent<HumanMovement>());
	}
	/// <summary>
	/// Returns ranLen distinct indices in 1..pos_array_len-1; index 0 is never picked, so it needs
	/// ranLen &lt;= pos_array_len-1, e.g. 11 picks from 19 slots.
	/// </summary>
	private int[] assignRandomPos(int ranLen, int pos_array_len){
		int[] randomPos = new int[ranLen];
		 //-10 marks an unassigned slot, note that waypoints starts from 1
		for(int i = 0;i<randomPos.Length;i++) randomPos[i] = -10;
		for(int i = 0; i < randomPos.Length;) {
			bool contains = false;
			int randVal = Random.Range(1,pos_array_len);
			//check if  already contains that value, repick random number if it does..
			for(int j = 0;j<randomPos.Length;j++) if(randomPos[j] == randVal) {contains = true; break;}
			if(!contains) {
				randomPos[i] = randVal;
				i++;
			}
		}
		return randomPos;
	}
	
}

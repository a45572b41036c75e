/*
 * Builds trains on a station's spline and later reverses them, using a chain of tracking points
 * linked through connected_items[1], each trailing its neighbour by a vehicle length.
 * indianTrainGeneratingOnpoint places an engine point near the station and one rear point per
 * vehicle, and returns the engine point at the head of that chain. SwappingTrainOnepoint walks the
 * chain through FindlastItem, which fills the shared position and value_difference lists, then
 * moves the engine to the tail and lays the compartments out behind it in the new direction.
 * AddCrashCollider stands apart from both.
 */
using System.Collections.Generic;
using UnityEngine;


	public class TrainManager : MonoBehaviour {
		public static LevelItem lvl_item;
		public static TrackSet trackSet = null;	
		public static TrackItem selectStation;
		/// <summary>
		/// Set by indianTrainGeneratingOnpoint to the last instantiated coach model, not to its
		/// tracking point.
		/// </summary>
		public static GameObject last_compart;
		/// <summary>
		/// Absolute InitialDistance gaps, one per link; entry i is the gap between position[i] and
		/// the item in front of it.
		/// </summary>
		public List<float> value_difference = new List<float> ();
		/// <summary>
		/// Coach model templates expanded to one entry per coach, grouped by type in child order.
		/// </summary>
		public List<GameObject> coachlength = new List<GameObject> ();
		/// <summary>
		/// Compartment tracking items in chain order from the engine backwards, tail included,
		/// engine excluded.
		/// </summary>
		public List<TrackItem> position = new List<TrackItem> ();

		
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		/// <summary>
		/// Recursively follows connected_items[1] to the tail and returns it, appending to both
		/// lists without clearing them. Example: engine at 100 with compartments at 90 and 80 gives
		/// value_difference [10, 10], position [C1, C2] and returns C2. Returns null for an item
		/// that is neither Train nor Compartment.
		/// </summary>
		public TrackItem FindlastItem(TrackItem t)
		{ 
			float trackdistance =0;
			if (t.trackItemType == TrackItemType.Train)
			{
				if(t.GetComponent<TrainController>().connected_items[1]!=null)
				{
					
					trackdistance = t.GetComponent<SplineWalkerDistance>().InitialDistance - t.GetComponent<TrainController>().connected_items[1].GetComponent<SplineWalkerDistance>().InitialDistance ;
					value_difference.Add(Mathf.Abs(trackdistance));
					t = (t.GetComponent<TrainController> ().connected_items [1]);
					return FindlastItem(t);
				}

				return t;
			}
			if (t.trackItemType == TrackItemType.Compartment)
			{
				if(t.GetComponent<CompartmentController>().connected_items[1]!=null)
				{
					
					trackdistance = t.GetComponent<CompartmentController> ().GetComponent<SplineWalkerDistance>().InitialDistance -t.GetComponent<CompartmentController>().connected_items[1].GetComponent<SplineWalkerDistance>().InitialDistance ;
					position.Add (t);
					value_difference.Add(Mathf.Abs(trackdistance));
					t = (t.GetComponent<CompartmentController>().connected_items[1]);
					return FindlastItem(t);
				}
				// The tail adds no gap but is still recorded, so starting from a Train both lists
				// end up the same length.
				position.Add (t);
				return t;
			}
			return null;

		}

		/// <summary>
		/// Reverses a train in place; t must carry a TrainController. Example: a forward engine at
		/// 100 with compartments at 90 and 80 becomes a backward engine at 80 with compartments at
		/// 90 and 100.
		/// </summary>
		public void SwappingTrainOnepoint(TrackItem t)
		{	position.Clear();
			value_difference.Clear();
			TrackItem engineItem = t;
			t.GetComponent<TrainController>().FlushNextTrackItems();
			TrackItem last = FindlastItem (t);
			Direction direction;
			float last_dis;
			// If the direction is neither forward nor backward, change_val stays 0 and every
			// compartment lands on last_dis.
			int change_val = 0;
			// The new head position is the tail's live Distance, while the gaps come from
			// InitialDistance.
			last_dis = last.GetComponent<SplineWalkerDistance> ().Distance;
			direction =engineItem.GetComponent<TrainController>().direction;
			if (direction == Direction.forward)
			{
				engineItem.GetComponent<TrainController>().direction=Direction.backward;
				change_val=-1;
			}
			else if (direction == Direction.backward)
			{
				engineItem.GetComponent<TrainController>().direction=Direction.forward;
				change_val=1;
			}
			engineItem.GetComponent<SplineWalkerDistance> ().Distance = last_dis;
			engineItem.track_position = last_dis;
			// Each moved item is removed from and re-added to trackManager after its
			// track_position changes.
			GameController.trackManager.removeTrackItem (engineItem);
			GameController.trackManager.AddTrackItem (engineItem);
			for (int i = 0; i <position.Count ; i++) 
			{
				if (i == 0)
				{
					position[i].GetComponent<CompartmentController>().direction = engineItem.GetComponent<TrainController>().direction;
					// Subtracting gap*change_val puts the first compartment on the side opposite
					// the new travel direction.
					position[i].GetComponent<SplineWalkerDistance>().Distance=last_dis-value_difference[i]*change_val;
					position[i].GetComponent<CompartmentController>().current_position = last_dis-value_difference[i]*change_val;
					position[i].track_position=position[i].GetComponent<CompartmentController>().current_position;

				}
				else if (i < position.Count)
				{
					position[i].GetComponent<CompartmentController>().direction = engineItem.GetComponent<TrainController>().direction;
					// Later compartments offset from the Distance just set on the previous one, so
					// gaps accumulate in order.
					position[i].GetComponent<SplineWalkerDistance>().Distance=position[i-1].GetComponent<SplineWalkerDistance>().Distance-value_difference[i]*change_val;
					position[i].track_position=position[i].GetComponent<SplineWalkerDistance>().Distance;
				}
				GameController.trackManager.removeTrackItem (position[i]);
				GameController.trackManager.AddTrackItem (position[i]);

			}
		}
		/// <summary>
		/// Gives both objects a 2x2x2 trigger box and a gravity-free Rigidbody with all motion
		/// frozen, so trigger contacts are reported without physics moving either object.
		/// </summary>
		public void AddCrashCollider(GameObject player ,GameObject total_car)
		{
			player.AddComponent<BoxCollider> ();
			player.AddComponent<Rigidbody>();
			player.GetComponent<Rigidbody>().mass = 100.0f;
			player.GetComponent<BoxCollider> ().size=new Vector3(2,2,2) ;
			player.GetComponent<BoxCollider> ().isTrigger=true ;
			player.GetComponent<Rigidbody> ().useGravity = false;
			player.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
			
			total_car.AddComponent<BoxCollider> ();
			total_car.AddComponent<Rigidbody>();
			total_car.GetComponent<Rigidbody>().mass = 100.0f;
			total_car.GetComponent<BoxCollider> ().size=new Vector3(2,2,2) ;
			total_car.GetComponent<BoxCollider> ().isTrigger=true ;
			total_car.GetComponent<Rigidbody> ().useGravity = false;
			total_car.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;

		}

		/// <summary>
		/// Builds a train at tempstation, whose SplineAlign supplies spline and start distance and
		/// whose PlatformController supplies direction. Coach models are copied from
		/// coachModel_parent's children, which is destroyed afterwards. Expects at least one coach.
		/// </summary>
		public GameObject indianTrainGeneratingOnpoint(TrackItem tempstation, int no_of_compartments,GameObject train_parents,GameObject engine_model,GameObject coachModel_parent,GameObject engine_power){
			
			Debug.Log("one point generate called");
			
			GameObject CabinLight,HeadLight,OutViewLight,UltarStrongLight;
			Vector3 origin_light, origin_light2;
			
			float distancebetween=0.0f;
			GameObject engine;
			GameObject compartment;
			GameObject[] coaches = new GameObject[no_of_compartments];
			float directionSign=0;

			GameObject[] compart = new GameObject[no_of_compartments];
			
			
			int[] coachPercentages=null, coachCounts =null;
			int coachModelCount=0;
			
			
			coachlength.Clear();
			
			Direction coachdirection;
			
			CurvySpline spline1 = (CurvySpline)tempstation.GetComponent<SplineAlign> ().Spline;
			coachdirection=tempstation.GetComponent<PlatformController>().direction;
			int compa=1;
			
			
			
			distancebetween=tempstation.GetComponent<SplineAlign> ().Distance;
			
			
			
			
			coachPercentages=new int[coachModel_parent.GetComponent<CoachData>().percentage.Length];
			coachCounts=new int[coachModel_parent.GetComponent<CoachData>().percentage.Length];
			
			
			
			// directionSign turns lengths into offsets along the spline; the head starts 2 units
			// past the station in the travel direction.
			if (coachdirection == Direction.forward) {
				
				directionSign=1;
				distancebetween= distancebetween+2;
				
			}
			if (coachdirection == Direction.backward) {
				
				directionSign=-1;
				distancebetween= distancebetween-2;
				
			}
			CabinLight= engine_model.transform.FindChild("cabinlight").gameObject;
			HeadLight= engine_model.transform.FindChild("headlight").gameObject;
			OutViewLight= engine_model.transform.FindChild("outviewlight").gameObject;
			UltarStrongLight= engine_model.transform.FindChild("UltralightBeam").gameObject;
			origin_light2=OutViewLight.transform.localPosition;
			origin_light = HeadLight.transform.localPosition;
			HeadLight.transform.localPosition = origin_light;
			CabinLight.gameObject.SetActive(false);
			// Head and beam lights stay on only at night; the cabin light is always off.
			if (Game.gameData.time != (int)Game.Time.Night)
			{
				UltarStrongLight.gameObject.SetActive(false);
				HeadLight.gameObject.SetActive(false);
			}
			// Wheels sit at 10% and 90% of the length and offset equals the front wheel; a 20-unit
			// engine gets 2, 18 and offset 2.
			engine_model.GetComponent<TrainLength>().wheel_pos1 = engine_model.GetComponent<TrainLength> ().length * 0.1f;
			engine_model.GetComponent<TrainLength>().wheel_pos2 = engine_model.GetComponent<TrainLength> ().length * 0.9f;
			engine_model.GetComponent<TrainLength>().offset = engine_model.GetComponent<TrainLength>().wheel_pos1;
			engine_model.AddComponent<PhysicalPosition> ();
			engine_model.transform.parent = train_parents.transform;
			engine = (GameObject) GameObject.Instantiate(Resources.Load("Engine and Compartments/EnginePoint"));
			engine_power.transform.parent = engine.transform;
			compartment = (GameObject) GameObject.Instantiate(Resources.Load("Engine and Compartments/CompartmentPoint"));
			
			engine.GetComponent<TrainController> ().direction = coachdirection;
			compartment.GetComponent<CompartmentController> ().direction = coachdirection;
			compartment.transform.parent = train_parents.transform;
			
			
			engine.GetComponent<SplineWalkerDistance>().Spline = spline1;
			compartment.GetComponent<SplineWalkerDistance>().Spline = spline1;
			
			// reference[0] is a vehicle's front tracking point and reference[1] its rear one;
			// connected_items[1] links them into the chain FindlastItem walks.
			engine_model.GetComponent<PhysicalPosition>().reference[0]=engine;
			engine_model.GetComponent<PhysicalPosition>().reference[1]=compartment;
			
			engine_model.GetComponent<PhysicalPosition>().reference[0].GetComponent<TrainController>().connected_items[1] = engine_model.GetComponent<PhysicalPosition>().reference[1].GetComponent<TrackItem>();
			
			
			// Example: station distance 50 going forward puts the engine point at 52 and, for a
			// 20-unit engine, its rear point at 32.
			engine_model.GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance = distancebetween;
			// The next point sits one engine length behind, against the direction of travel.
			engine_model.GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance = distancebetween -  engine_model.GetComponent<TrainLength>().length * directionSign;
			
			int max_percent = 0, max_index = 0,chenge_no=0;
			// Each type's share is no_of_compartments * percentage / 100 in integer division; the
			// first type with the highest percentage is kept. Assumes percentage has an entry per
			// child.
			for (int child_no = 0; child_no < coachModel_parent.transform.GetChildCount (); child_no++) 
			{
				coachPercentages[child_no]=coachModel_parent.GetComponent<CoachData>().percentage[child_no];
				
				coachCounts[child_no]=no_of_compartments * coachPercentages [child_no] / 100;
				if (coachPercentages [child_no] > max_percent)
				{
					max_percent = coachPercentages [child_no];
					max_index = child_no;
				}
				
			}
			
			// Other types are raised to at least one coach and the largest type takes the
			// remainder. Example: 7 coaches at 60/30/10 give 4, 2, 0; the last becomes 1 and the
			// largest gets 7 - 3 = 4.
			for (int child_no = 0; child_no < coachModel_parent.transform.GetChildCount (); child_no++)
			{
				if (child_no != max_index)
				{	if (coachCounts[child_no]==0)
					{	
						coachCounts[child_no] = 1;
						
					}
					
					chenge_no = chenge_no + coachCounts[child_no];
				}
			}
			coachCounts [max_index] = no_of_compartments - chenge_no;
			
			
			
			
			for (int child_no = 0; child_no < coachModel_parent.transform.GetChildCount (); child_no++) 
			{
				for(int child_no_1=0; child_no_1<coachCounts[child_no] ; child_no_1++)
				{
					coachlength.Add(coachModel_parent.transform.GetChild(child_no).gameObject);
				}
				
				// Only the largest type can reach here with 0, and it still adds one model, so
				// coachlength can exceed coaches; only the first coaches.Length models are used below.
				if (coachCounts[child_no]==0)
				{
					coachlength.Add(coachModel_parent.transform.GetChild(child_no).gameObject);
				}
				
			}
			coachModelCount=coachlength.Count;
			// Each coach's front point is the previous coach's rear point, or the engine's rear
			// point for the first, and its new rear point sits one coach length further back; a
			// 15-unit first coach puts it at 17.
			for (int count1 = 0; count1 < coaches.Length ; count1++)
			{
				coaches [count1] = GameObject.Instantiate (coachlength[count1]);
				coaches [count1].transform.parent = train_parents.transform;
				coaches [count1].GetComponent<TrainLength>().wheel_pos1 = coaches [count1].GetComponent<TrainLength> ().length * 0.1f;
				coaches [count1].GetComponent<TrainLength>().wheel_pos2 = coaches [count1].GetComponent<TrainLength> ().length * 0.9f;
				coaches [count1].GetComponent<TrainLength>().offset = coaches [count1].GetComponent<TrainLength> ().wheel_pos1;
				
				compart[count1] = (GameObject) GameObject.Instantiate(Resources.Load("Engine and Compartments/CompartmentPoint"));
				compart[count1].GetComponent<CompartmentController> ().direction =coachdirection;
				compart[count1].transform.parent = train_parents.transform;
				compart[count1].GetComponent<SplineWalkerDistance>().Spline = spline1;
				compart[count1].name = "compartment" + compa;
				compa++;
				coaches [count1].gameObject.AddComponent<PhysicalPosition> ();
				
				
				if (count1 == 0)
				{
					coaches [count1].GetComponent<PhysicalPosition>().reference[0]=compartment;
					coaches [count1].GetComponent<PhysicalPosition>().reference[1]=compart[count1];
					coaches [count1].GetComponent<PhysicalPosition>().reference[0].GetComponent<CompartmentController>().connected_items[1] = coaches [count1].GetComponent<PhysicalPosition>().reference[1].GetComponent<TrackItem>();
					
					coaches [count1].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance = coaches [count1].GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance - coaches [count1].GetComponent<TrainLength>().length*directionSign;
					
				}
				else if ( count1 < coaches.Length){
					
					
					coaches [count1].GetComponent<PhysicalPosition>().reference[0]=coaches[count1-1].GetComponent<PhysicalPosition>().reference[1];
					coaches [count1].GetComponent<PhysicalPosition>().reference[1]=compart[count1];
					
					coaches [count1].GetComponent<PhysicalPosition>().reference[0].GetComponent<CompartmentController>().connected_items[1] = coaches [count1].GetComponent<PhysicalPosition>().reference[1].GetComponent<TrackItem>();
					
					coaches [count1].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance = coaches [count1].GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance -  coaches [count1].GetComponent<TrainLength>().length*directionSign;
					
				}
				
			}
		
			last_compart = coaches[coaches.Length - 1];
			Debug.Log("lastcomp" + last_compart);
			
			// The template parent goes once its children are copied; the returned engine point
			// heads the chain.
			Destroy (coachModel_parent.gameObject);
			return engine;
			
		}
	}

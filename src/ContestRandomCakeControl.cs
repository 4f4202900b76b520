/*
 * Gives a contest cake a random look when the scene starts, chosen by curRecipeType. Each of the
 * three Prepare methods gives every cake model and decoration renderer a randomly numbered
 * material and adds a random topper. It then casts 4 to 9 vertical line segments through random
 * points over the cake and places a random 3D decoration at each hit. Recipe types other than
 * birthday, wedding and princess leave the cake untouched.
 */
using UnityEngine;
using Game;

public class ContestRandomCakeControl : MonoBehaviour {
	public Game.RecipeType curRecipeType;
	public GameObject[] cakeModels;
	public GameObject[] cakeDecorations;
	public GameObject topModel;

	// Use this for initialization
	void Start () {
		// Any other recipe type matches no case, so the authored look stays.
		switch (curRecipeType) {
		case Game.RecipeType.RecipeType_BirthdayCake:
			PrepareBirthdayCake ();
			break;
		case Game.RecipeType.RecipeType_WeddingCake:
			PrepareWeddingCake ();
			break;
		case Game.RecipeType.RecipeType_PrincessCake:
			PreparePrincessCake ();
			break;
		}
	
	}

	void PrepareWeddingCake(){

		for (int i = 0; i < cakeModels.Length; i++) {
			Renderer r = cakeModels [i].GetComponent<Renderer> ();
			// The integer Range gives 1 to 8, and the "00{0}" pattern pads only single digits; for
			// example, 5 yields vote_wedding_cake_colormat_005.
			string tPath = string.Format ("CakeMaterials/vote_wedding_cake_colormat_00{0}",UnityEngine.Random.Range(1,9));
			r.material = Resources.Load<Material> (tPath);
		}

		for (int i = 0; i < cakeDecorations.Length; i++) {
			Renderer r =cakeDecorations [i].GetComponent<Renderer> ();
			// The first number runs from 1 to 8 and the second from 1 to 4, both chosen
			// independently for each decoration.
			string tPath = string.Format ("CakeMaterials/vote_cakedesign_decoration_2d_00{0}_00{1}", UnityEngine.Random.Range (1, 9), UnityEngine.Random.Range (1, 5));
			r.material = Resources.Load<Material> (tPath);
		}

		GameObject topObj = Resources.Load<GameObject> ("cake_top/wedding_decoration_topper_00" + UnityEngine.Random.Range (1, 7).ToString ());
		topObj = Instantiate<GameObject> (topObj);
		// The topper is placed under topModel, and the localPosition set afterwards makes the 0.55
		// downward offset relative to topModel.
		topObj.transform.SetParent (topModel.transform);
		topObj.transform.localPosition = Vector3.down * 0.55f;
		topObj.transform.localScale = Vector3.one*1.2f;

		// Draws 4 to 9 attempts; segments that miss place nothing, so the number of decorations
		// can be lower.
		int tPointNum = UnityEngine.Random.Range (4, 10);
		for (int i = 0; i < tPointNum; i++) {
			RaycastHit hit;

			// Sample point in the cake's local space, with x from -0.26 to 0.26 and z from 0 to
			// 0.3.
			Vector3 tInputPoint = new Vector3(UnityEngine.Random.Range(-0.26f,0.26f),
				0 ,
				UnityEngine.Random.Range(0,0.3f)
			);

			// The segment runs from 0.6 above to 0.2 below the point in local space and is
			// converted to world space, so it follows the cake's rotation and scale.
			Vector3 point1 = transform.TransformPoint (tInputPoint + Vector3.up * 0.6f);

			Vector3 point2 = transform.TransformPoint (tInputPoint - Vector3.up * 0.2f);


			if (Physics.Linecast (point1, point2, out hit) ) {

				// D3 pads the 1 to 27 draw to three digits; for example, 7 becomes
				// birthday_decoration_3d_007. The wedding cake uses the birthday decoration set.
				string tPath = string.Format("cake_3d/birthday_decoration_3d_{0:D3}",UnityEngine.Random.Range(1,28));
				GameObject tDecoObj = Resources.Load<GameObject> (tPath);
				tDecoObj = Instantiate<GameObject> (tDecoObj);
				tDecoObj.transform.SetParent (transform);
				// The piece is sunk 0.01 below the hit, and its up axis is set opposite to the
				// surface normal.
				tDecoObj.transform.position = hit.point - Vector3.up * 0.01f;
				tDecoObj.transform.up = -hit.normal;
				tDecoObj.transform.localScale = Vector3.one;
			}

		}

	}

	void PrepareBirthdayCake(){

		for (int i = 0; i < cakeModels.Length; i++) {
			Renderer r = cakeModels [i].GetComponent<Renderer> ();
			// Birthday colour materials are numbered 1 to 13, written as three padded digits.
			string tPath = string.Format ("CakeMaterials/vote_birthday_cake_colormat_{0:D3}",UnityEngine.Random.Range(1,14));
			r.material = Resources.Load<Material> (tPath);
		}

		for (int i = 0; i < cakeDecorations.Length; i++) {
			Renderer r =cakeDecorations [i].GetComponent<Renderer> ();
			// Decoration materials take a first number from 1 to 6 and a second from 1 to 4.
			string tPath = string.Format ("CakeMaterials/vote_birthday_decoration_2d_00{0}_00{1}", UnityEngine.Random.Range (1, 7), UnityEngine.Random.Range (1, 5));
			r.material = Resources.Load<Material> (tPath);
		}

		// The topper number runs from 1 to 11 and sits 0.35 below topModel; the cream layer added
		// next runs from 1 to 6 and sits at 0.3 below.
		GameObject topObj = Resources.Load<GameObject> (string.Format ("cake_top/birthday_decoration_topper_{0:D3}", UnityEngine.Random.Range (1, 12)));
		topObj = Instantiate<GameObject> (topObj);
		topObj.transform.SetParent (topModel.transform);
		topObj.transform.localPosition = Vector3.down * 0.35f;
		topObj.transform.localScale = Vector3.one*1.2f;

		GameObject topCreamObj = Resources.Load<GameObject> (string.Format ("cake_topcream/birthday_topcream_{0:D3}", UnityEngine.Random.Range (1, 7)));
		topCreamObj = Instantiate<GameObject> (topCreamObj);
		topCreamObj.transform.SetParent (topModel.transform);
		topCreamObj.transform.localPosition = Vector3.down * 0.3f;
		topCreamObj.transform.localScale = Vector3.one;


		int tPointNum = UnityEngine.Random.Range (4, 10);
		for (int i = 0; i < tPointNum; i++) {
			RaycastHit hit;

			// This sampling area is narrower than the wedding cake's (x ±0.21, z -0.1 to 0.21),
			// and the segment reaches 0.4 below instead of 0.2.
			Vector3 tInputPoint = new Vector3(UnityEngine.Random.Range(-0.21f,0.21f),
				0 ,
				UnityEngine.Random.Range(-0.1f,0.21f)
			);


			Vector3 point1 = transform.TransformPoint (tInputPoint + Vector3.up * 0.6f);

			Vector3 point2 = transform.TransformPoint (tInputPoint - Vector3.up * 0.4f);


			if (Physics.Linecast (point1, point2, out hit) ) {

				string tPath = string.Format("cake_3d/birthday_decoration_3d_{0:D3}",UnityEngine.Random.Range(1,28));
				GameObject tDecoObj = Resources.Load<GameObject> (tPath);
				tDecoObj = Instantiate<GameObject> (tDecoObj);
				tDecoObj.transform.SetParent (transform);
				tDecoObj.transform.position = hit.point - Vector3.up * 0.01f;
				tDecoObj.transform.up = -hit.normal;
				tDecoObj.transform.localScale = Vector3.one;

			}


		}
	}

	void PreparePrincessCake(){
		

		for (int i = 0; i < cakeModels.Length; i++) {
			Renderer r = cakeModels [i].GetComponent<Renderer> ();
			// Random here resolves to UnityEngine.Random, giving 1 to 7.
			string tPath = string.Format ("CakeMaterials/vote_princess_cake_{0:D3}",Random.Range(1,8));
			r.material = Resources.Load<Material> (tPath);
		}

		for (int i = 0; i < cakeDecorations.Length; i++) {
			Renderer r =cakeDecorations [i].GetComponent<Renderer> ();
			string tPath = string.Format ("CakeMaterials/vote_princess_decoration_2d_00{0}_00{1}", UnityEngine.Random.Range (1, 7), UnityEngine.Random.Range (1, 5));
			r.material = Resources.Load<Material> (tPath);
		}
			

		GameObject topObj = Resources.Load<GameObject> (string.Format ("cake_top/princesscake_decoration_topper_{0:D3}", UnityEngine.Random.Range (1, 7)));
		topObj = Instantiate<GameObject> (topObj);
		// Unlike the other cakes, the princess topper goes under this object itself, at its origin
		// and unscaled.
		topObj.transform.SetParent (transform);
		topObj.transform.localPosition = Vector3.zero;
		topObj.transform.localScale = Vector3.one;

		int tPointNum = UnityEngine.Random.Range (4, 10);
		for (int i = 0; i < tPointNum; i++) {
			RaycastHit hit;

			Vector3 tInputPoint = new Vector3(UnityEngine.Random.Range(-0.21f,0.21f),
				0 ,
				UnityEngine.Random.Range(-0.1f,0.21f)
			);


			Vector3 point1 = transform.TransformPoint (tInputPoint + Vector3.up * 0.6f);

			Vector3 point2 = transform.TransformPoint (tInputPoint - Vector3.up * 0.4f);


			if (Physics.Linecast (point1, point2, out hit) ) {


				// Princess cakes use their own 3D decoration set, numbered 1 to 9.
				string tPath = string.Format("cake_3d/princesscake_decoration_3d_{0:D3}",UnityEngine.Random.Range(1,10));
				GameObject tDecoObj = Resources.Load<GameObject> (tPath);
				tDecoObj = Instantiate<GameObject> (tDecoObj);
				tDecoObj.transform.SetParent (transform);
				tDecoObj.transform.position = hit.point - Vector3.up * 0.01f;
				tDecoObj.transform.up = -hit.normal;
				tDecoObj.transform.localScale = Vector3.one;

			}


		}

	}

}

using UnityEngine;

public class DalverelParticleHandler : MonoBehaviour
{
		public ParticleSystem PSHigh;
		public ParticleSystem PSLow;
		public Material matHigh;
		public Material matLow;
		public Texture[] textures;
		// Static singleton property
		public static DalverelParticleHandler Instance { get; private set; }

		void Awake ()
		{
				// First we check if there are any other instances conflicting
				if (Instance != null && Instance != this) {
						// If that is the case, we destroy other instances
						Destroy (gameObject);
						return;
				}
			
				// Here we save our singleton instance
				Instance = this;
		
				// Furthermore, we make sure that we don't destroy between scenes
				DontDestroyOnLoad (gameObject);
		}

		// Use this for initialization
		void Start ()
		{
				// Both systems emit 30 per second with fixed textures until updateValues is
				// called.
				PSHigh.emissionRate = 30;
				PSLow.emissionRate = 30;
				matHigh.mainTexture = textures [2];
				matLow.mainTexture = textures [1];
		}

		public void updateValues (float minRatio, int minTile)
		{
				if (DalverelGameModel.isInTutorial || DalverelGameModel.state == DalverelGameModel.State.InTutorial || DalverelGameModel.state == DalverelGameModel.State.WaitingForTutorialInput) {
						PSHigh.emissionRate = 30;
						PSLow.emissionRate = 30;
						// The tutorial shows texture 0 on both systems whatever minTile is.
						matHigh.mainTexture = textures [0];
						matLow.mainTexture = textures [0];
				} else {
            // minRatio splits 60 particles per second: at 0.25 the high system emits 45 and the
            // low 15. textures needs at least minTile + 2 entries.
            PSHigh.emissionRate = (1 - minRatio) * 60;
            PSLow.emissionRate = minRatio * 60;
						matHigh.mainTexture = textures [minTile + 1];
						matLow.mainTexture = textures [minTile];
				}
		}
}

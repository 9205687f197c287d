using UnityEngine;

/// <summary>
/// Shows FPS in the TextMesh of the object the script is attached to
/// </summary>
[AddComponentMenu("Util/FrameRateManager")]
  public class FrameRateManager : MonoBehaviour 
  {
		private float lastInterval;
		private float frames;
		private float fps;
    private double updateInterval = 0.5;
    private double oldTime;
		private double deltaTime;
		private double curTime;
		public bool Block = true;
		
		// liczone tekstowo
		TextMesh labelText;
	 
		void Start()
        {
		    deltaTime = 1.0 / 30;
		    labelText = GetComponent(typeof(TextMesh)) as TextMesh;
	    }
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
        {
			++frames;
			
			float timeNow = Time.realtimeSinceStartup;
	
            if( timeNow > lastInterval + updateInterval )
	        {
			    fps = frames/(timeNow - lastInterval);
		        if(labelText) labelText.text = string.Format("{0:00} fps", fps);
				
			    frames = 0;
			    lastInterval = timeNow;
		    }
		}
	
}

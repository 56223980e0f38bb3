using UnityEngine;


namespace Game.Managers
{
	/// <summary>
	/// Custom resolution manager.
	/// 
	/// NOTE:
	/// 	There is an alternative implement of multiple resolutions that based on Canvas Scaler, and I think its really more delicate. Make sure that
	///		you understand how Canvas Scaller works before starting to use it :P. In the other hand, this manager will work better in 2D or custom game.
	/// </summary>
	public class ResolutionManager : Utils.Singleton<ResolutionManager>
	{
		/// <summary>
		/// The device list.
		/// </summary>
		public Device[] deviceList;
		/// <summary>
		/// The device used.
		/// </summary>
		private int device;
		
		/// <summary>
		/// The useForBothLandscapePortrait is used to also deal with portrait and landscape modes.
		/// </summary>
		public bool useForBothLandscapePortrait = false;
		
		private void Awake()
		{
			base.Awake();
			// Get the resolution from device list that is the most suitable.
			GetResolution();
		}
		
		/// <summary>
		/// This method is used to get the appropriate resolution from resolution list based on
		/// device current aspect.
		/// </summary>
		public void GetResolution()
		{
			// -1 marks that nothing has been chosen yet.
			device = -1;
			// Float division keeps the fraction; integer division would give 1 for 1920x1080
			// instead of 1.78.
			float aspect = (float)Screen.width / Screen.height;
			for(int i = 0; i < deviceList.Length; i++)
			{
				Device d = deviceList[i];
				if(useForBothLandscapePortrait)
				{
					// An entry matches the screen in either orientation; the first match in list
					// order wins.
					if((d.width == Screen.width && d.height == Screen.height) || (d.width == Screen.height && d.height == Screen.width))
					{
						device = i;
						break;
					}
				}
				else
				{
					if(d.width == Screen.width && d.height == Screen.height)
					{
						device = i;
						break;
					}
				}
			}
			
			// No exact size match, so fall back to the closest aspect ratio. With an empty list
			// the result stays -1.
			if(device == -1)
			{
				int bestDevice = -1;
				float bestAspectDiff = 0.0f;
				
				for(int i = 0; i < deviceList.Length; i++)
				{
					Device d = deviceList[i];
					float deviceAspect = (float)d.width / d.height;
					checkAspect(aspect, deviceAspect, ref i, ref bestAspectDiff, ref bestDevice);
					if(useForBothLandscapePortrait)
					{
						// The swapped ratio lets a portrait entry match a landscape screen: a
						// 1080x1920 entry gives 1.78, matching a 1920x1080 screen.
						deviceAspect = (float)d.height / d.width;
						checkAspect(aspect, deviceAspect, ref i, ref bestAspectDiff, ref bestDevice);
					}
				}
				device = bestDevice;
			}
		}
		
		/// <summary>
		/// Keeps the first candidate unconditionally, then replaces only on a strictly smaller
		/// difference, so ties go to the earlier entry. The index is passed by ref but never
		/// changed here.
		/// </summary>
		private void checkAspect(float aspect, float deviceAspect, ref int i, ref float bestAspectDiff, ref int bestDevice)
		{
			float diff = Mathf.Abs(aspect - deviceAspect);
			if(bestDevice == -1)
			{
				bestAspectDiff = diff;
				bestDevice = i;
			}
			else if(diff < bestAspectDiff)
			{
				bestAspectDiff = diff;
				bestDevice = i;
			}
		}
		
		/// <summary>
		/// Gets the device.
		/// </summary>
		/// <returns>The device.</returns>
		public Device GetDevice()
		{
			// Throws when the index is -1, which happens only when the list is empty.
			return deviceList[device];
		}
		
		/// <summary>
		/// A class to keep information about some device<seealso cref="Game.Managers.ResolutionManager"/>.
		/// </summary>
		[System.Serializable]
		public class Device
		{
			/// <summary>
			/// Device name.
			/// </summary>
			public string name;
			/// <summary>
			/// Device width.
			/// </summary>
			public int width;
			/// <summary>
			/// Device height.
			/// </summary>
			public int height;
			/// <summary>
			/// The pixel size.
			/// </summary>
			public float pixelSize = 1.0f;
		}
	}
}

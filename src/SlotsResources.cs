using UnityEngine;

/// <summary>
/// Slots resources.
/// All methods needed for loading game resources.
/// </summary>
public static class SlotsResources
{
 		/// <summary>
		/// Loads a resource.
		/// </summary>
		/// <returns>
		/// The generic resource.
		/// </returns>
		/// <param name='fileName'>
		/// file name
		/// </param>
		/// <param name='extension'>
		/// resource type extension
		/// </param>
		/// <typeparam name='T'>
		/// resource type
		/// </typeparam>
        public static T Load<T>(string fileName, string extension = ".prefab", bool errorLog = true)
		where T : Object
		{
			// Only an exact Texture type takes this branch, so Texture2D and other subclasses fall
			// through. A missing texture here returns null without logging.
			if (typeof(T) == typeof(Texture))
			{
				return Resources.Load(BackgroundsPath + fileName, typeof(T)) as T;
			}
			
			fileName = gameResourcesPath + fileName;
			T resource =  Resources.Load(fileName, typeof(T)) as T;
			
			// Unity's Object truth test, so a missing result is logged only when errorLog is true.
			if (errorLog && !resource)
			{
				Debug.LogError("SlotsResources: Could not load " + fileName);
			}

			return resource;
		}

		/// <summary>
		/// Gets the backgrounds path.
		/// </summary>
		/// <value>
		/// The backgrounds path.
		/// </value>
		static public string BackgroundsPath
		{
			get
			{				
				// Same folder as gameResourcesPath, so textures and other resources share one
				// per-game directory.
				return "game/" + App.Config.gamePathName + "/";
			}
		}
		
   	    /// <summary>
        /// Gets the game resources path.
        /// </summary>
        /// <value>
        /// The game resources path.
        /// </value>
        static public string gameResourcesPath
        {
            get
            {               
                return "game/" + App.Config.gamePathName + "/";
            }
        }
}

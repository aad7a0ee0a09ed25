/*
 * Saves the current scene as a level file when its on-screen "Create Level" button is pressed. The
 * click collects every scene GameObject except a fixed set of excluded names and records a
 * position memento for each one. Movable objects also get a movement memento and are stored at
 * their start point. The mementos are sorted by height into a Block, which is binary-serialized to
 * a file named after the loaded level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class CreateLevelButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
  	
    }

    // Update is called once per frame
    void Update()
    {	
    }
	
	public void OnGUI () {
   		if (GUI.Button(new Rect(0,0,100,20), "Create Level")) {
			
			// Negating the ground's y means adding it to any y gives height above ground; e.g.
			// ground at -3 and object at 2 gives 5.
			var groundY = - GameObject.Find("Ground").transform.position.y;
			// Starts at zero, so the saved top height is never below zero, even when no object is
			// saved.
			var topY = 0.0f;
			
			UnityEngine.Object[] objs = UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject));
			
			IList<IMemento> mementos = new List<IMemento>();
			
			SortedList<float, IMemento> mementosByY = new SortedList<float, IMemento>();
			
			foreach (UnityEngine.Object objectEncontrado in objs)
			{
				String nome = objectEncontrado.name;
				
				// Objects with these names are skipped and not written into the level.
				if (nome == "Goat" ||
					nome.StartsWith("Projectile") ||
					nome == "CreateLevelButton" ||
					nome.StartsWith("Score") ||
					nome.StartsWith("AttachPoint") ||
					nome == "fire_point" ||
					nome == "Main Camera" ||
					nome == "Ground" ||
					nome == "GroundScoreReference" ||
					nome == "SpriteAnimationPump" ||
					nome.StartsWith("DistanceCalculator") ||
					nome.StartsWith("FPS_Counter") ||
					nome.StartsWith("Restart") ||
					nome.StartsWith("PauseButton") ||
					nome.StartsWith("TreeBase") ||
					nome.StartsWith("Manager")) continue;
				
				var sceneObject = (GameObject)objectEncontrado;
				var memento = new ElementMemento(nome);
					
				var x = sceneObject.transform.position.x;
				var y = sceneObject.transform.position.y + groundY;
	
	
				var movableEntity = sceneObject.GetComponent<MovableEntity>();
				
				if (movableEntity != null)
				{
					// Movable objects are saved at their start point, not where they stand now, so
					// a level saved mid-motion still loads them where they begin.
					memento.Mementos.Add(typeof(MovableEntityMemento), new MovableEntityMemento(
														movableEntity.speed,
														movableEntity.sideType,
														movableEntity.doHorizontalFlip,
														movableEntity.paceUp,
														movableEntity.paceDown,
														movableEntity.startX,
														movableEntity.startY + groundY
					                              	));
	
					x = movableEntity.startX;
					y = movableEntity.startY + groundY;
				}
				
				memento.Y = y;
				
				memento.Mementos.Add(typeof(PositionMemento), new PositionMemento(new Vector3(x, y, 0)));
				
				
				// force different
				var offset = 0.0f;
				// SortedList rejects duplicate keys, so equal heights are nudged upward by 0.0001
				// until the key is free; e.g. two objects at 1.5 get keys 1.5 and 1.5001.
				// memento.Y keeps the unshifted height.
				while (mementosByY.ContainsKey(y + offset))
				{
					offset += 0.0001f;
				}
				
				mementosByY.Add(y + offset, memento);
				
				
				topY = Math.Max(y, topY);
				
				Debug.Log("Saving " + nome + " y = " + y);
			}
			
			// SortedList enumerates keys in ascending order, so mementos are stored from lowest to
			// highest.
			foreach (KeyValuePair<float, IMemento> pair in mementosByY) {
			        mementos.Add(pair.Value);
			}
			
			String filePath = Application.dataPath + "/Resources/SerializadedLevels/" + Application.loadedLevelName + ".bytes";
			// File.Create overwrites any existing file at this path.
			var file = File.Create(filePath);
			
			var block = new Block(Application.loadedLevelName, topY, mementos);
			
			var formatter = new BinaryFormatter();
			// Serialization only succeeds if Block and every memento inside it are serializable.
			formatter.Serialize(file, block);
			file.Close();
   		}
	}
}

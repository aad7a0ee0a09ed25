/*
 * Tests the level design tooling. A scene built in code is turned into a serialized block file by
 * pressing Create Level, and the file is read back with BinaryFormatter to check the name, the
 * element order, the heights and the saved movement. The second test loads the design scene 01a
 * and moves the goat onto its restart trigger.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class LevelToolTests
{
	[Fact]
	public void CreateLevelWritesTheBlockSortedByHeightWithItsMovements()
	{
		// The file is written into Resources under the scene name; the finally block deletes it
		// even when an assertion fails.
		string path = Path.Combine(Application.dataPath, "Resources", "SerializadedLevels", "99tool.bytes");
		Host.Register("99tool", () => {
			Driver.New("Main Camera", 0, 0).tag = "MainCamera";
			Driver.New("Ground", 0, -200);
			Driver.New("CreateLevelButton", 0, 0).AddComponent<CreateLevelButton>();
			Driver.New("Goat", 0, -180);
			Driver.New("Coin", 0, -100);
			Driver.New("Platform_Solid", 10, -150);
			var mover = Driver.New("Vulture", 50, -50).AddComponent<MovableEntity>();
			mover.gameObject.AddComponent<PackedSprite>();
			mover.sideType = SideType.Right;
			mover.speed = 40;
		});
		try {
			Driver.Start("99tool", "wait 20\npress Create Level");
			Block block;
			using (var file = File.OpenRead(path))
				block = (Block)new BinaryFormatter().Deserialize(file);
			Assert.Equal("99tool", block.Name);
			// Heights count from the ground at -200: the platform at -150 gives 50, the coin 100
			// and the vulture 150, which is also the block's top.
			Assert.Equal(150f, block.TopY);
			var elements = block.Mementos.Cast<ElementMemento>().ToList();
			Assert.Equal(new[] { "Platform_Solid", "Coin", "Vulture" }, elements.Select(e => e.Name));
			Assert.Equal(new[] { 50f, 100f, 150f }, elements.Select(e => e.Y));
			var position = (PositionMemento)elements[0].Mementos[typeof(PositionMemento)];
			Assert.Equal(10f, position.x);
			var movement = (MovableEntityMemento)elements[2].Mementos[typeof(MovableEntityMemento)];
			Assert.Equal(SideType.Right, movement.SideType);
			// Abs, because the saved speed may carry the sign of its direction.
			Assert.Equal(40f, Mathf.Abs(movement.Speed));
			Assert.Equal(50f, movement.StartX);
			Assert.Equal(150f, movement.StartY);
		}
		finally {
			File.Delete(path);
		}
	}

	[Fact]
	public void RestartTriggerReloadsTheDesignScene()
	{
		Driver.Start("01a", "wait 2");
		var goat = GameObject.Find("Goat");
		goat.transform.position = GameObject.Find("Restart").transform.position;
		Driver.Type("wait 1");
		// The reload destroys the old goat, and a new one is found in its place.
		Assert.True(goat == null);
		Assert.Equal("01a", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("Goat"));
	}
}

using System;
using System.Collections.Generic;

[Serializable()]
public class Block
{
	public IList<IMemento> Mementos { get; private set; }
	public float TopY { get; private set; }
	public string Name { get; private set; }
	
	public Block(string name, float topY, IList<IMemento> mementos)
	{
		Name = name;
		TopY = topY;
		Mementos = mementos;
	}
}

/*
 * Holds a level block's name, top height and its ordered list of mementos.
 */
using System;
using System.Collections.Generic;

public partial class Block
{
	public Block(string name, float topY, IList<IMemento> mementos)
	{
		Name = name;
		TopY = topY;
		Mementos = mementos;
	}
}

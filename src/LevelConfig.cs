/*
 * Serializable holder for a mode's ordered list of level sections.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelConfig
{
    public List<Section> sections;
}

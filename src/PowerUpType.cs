//None is "no power-up" (the default of patterns and gifts); NONE is a distinct value, as PatternManager iterates them all
public enum PowerUpType
{
    None,
    Magnetor,
    Destructor,
    Propulsor,
    Meteor,
    esquivator,
    invador,
    Eclator,
    NONE
}

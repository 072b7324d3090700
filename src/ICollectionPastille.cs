//Shop element that shows a marker when something new can be bought in it
public interface ICollectionPastille
{
    bool NeedShowPastille(bool hasMagnetor);
}

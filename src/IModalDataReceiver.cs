/*
 * Generic contract for passing one value of type TData in through SetData.
 */
using UnityEngine;

public interface IModalDataReceiver<TData>
{
    void SetData(TData data);
}

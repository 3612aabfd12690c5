/*
 * Lets a Nullable reference serve as a condition that is true when it is non-null.
 */
using System;
using UnityEngine;

public class Nullable{
    public static implicit operator bool(Nullable o){

        return !(o == null);
    }
}

/*
 * Shows, each frame, a 16-bit value split into a 4-bit type and a 12-bit number, and the packed
 * value built from typeToCode and numberToCodificate.
 */
using UnityEngine;
using UnityEngine.UI;

public class bitTesting : MonoBehaviour
{
    public ushort numberToUndecode;
    public  Text[] texts;
    public ushort numberToCodificate;
    [Range(0,15)]
    public int typeToCode;
    void Start()
    {
        
    }

     void unDecode(ushort toUndecode, out ushort Number, out ushort Type)
    {
        Type = (ushort)(toUndecode & 15);
        Number = (ushort)(toUndecode >> 4);
    }

    ushort codificate(ushort type,ushort numberToCodificate){
      
     // Number goes in the upper 12 bits and type in the lower 4: number 5 with type 3 gives 83,
     // and unDecode(83) returns type 3 and number 5; numbers above 4095 lose their top bits.
     return (ushort)((numberToCodificate << 4) + (ushort)(type & 15));
    }
    // Update is called once per frame
    void Update()
    {
        ushort n,t;
        unDecode(numberToUndecode, out n, out t);
        texts[0].text = t.ToString();
        texts[1].text = n.ToString();
        texts[2].text = codificate((ushort)typeToCode,numberToCodificate).ToString();

    }
}

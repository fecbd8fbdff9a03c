/*
 * Holds the avatar's five float stats and round-trips them through MiniJSON as one flat object
 * whose keys match the field names.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class MPBAvatarState {
   public float health;
   public float hunger;
   public float joy;
   public float energy;
   public float age;


   public string SerializeToJSON(){
      Dictionary<string,object> jsonDict = new Dictionary<string, object>();
      jsonDict["health"] = health;
      jsonDict["hunger"] = hunger;
      jsonDict["joy"] = joy;
      jsonDict["energy"] = energy;
      jsonDict["age"] = age;
      return Json.Serialize(jsonDict);
   }

   public static MPBAvatarState DeserializeFromJSON(string jsonString){
      // If the text does not parse to a JSON object, the cast yields null and the first lookup
      // below throws; a missing key throws KeyNotFoundException.
      Dictionary<string, object> jsonDict = Json.Deserialize(jsonString) as Dictionary<string,object>;
      MPBAvatarState state =  new MPBAvatarState();

      // Convert.ToSingle accepts integer or floating JSON numbers alike, so 1 and 0.5 both load.
      state.health = Convert.ToSingle(jsonDict["health"]);
      state.hunger = Convert.ToSingle(jsonDict["hunger"]);
      state.joy = Convert.ToSingle(jsonDict["joy"]);
      state.energy = Convert.ToSingle(jsonDict["energy"]);
      state.age = Convert.ToSingle(jsonDict["age"]);


      return state;
   }
}

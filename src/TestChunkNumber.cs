/*
 * In test mode, labels a stage chunk with the number parsed from its object name, placed near the
 * chunk's first or last camera move; otherwise the label object deactivates itself.
 */
using UnityEngine;
using System;

public class TestChunkNumber : MonoBehaviour
{
  private SpriteTextAnimated text;
  private StageChunk chunk;
  private int number;
  public bool startNum = true;
  
  void Awake()
  {
    text = gameObject.GetComponent<SpriteTextAnimated>();
    chunk = gameObject.transform.parent.gameObject.GetComponent<StageChunk>();
  }

  void Start()
  {
    if(GameModel.isTestMode)
    {
      string name = chunk.gameObject.name;
      // The number is the text between '_' and '(': for "Chunk_12(Clone)", 8 - 5 = 3, so
      // Substring(6, 2) gives "12"; with no '(' the difference is negative and everything after
      // '_' is used.
      int subVal =    name.IndexOf('(') - name.IndexOf('_');
      if( subVal < 2)
      {
        number = Convert.ToInt32(name.Substring(name.IndexOf('_')+1));
      }
      else
      {
        number = Convert.ToInt32(name.Substring(name.IndexOf('_')+1, subVal-1));
      }
      
      text.Text = number.ToString();
      if(startNum)
      {
        Vector3 newLocus = chunk.cameraMoveTransforms[0].position;
        newLocus.x += 1.0f;
        newLocus.y += 7.0f;
        newLocus.z = 1;
        transform.position = newLocus;
        text.characterSize = 10;
      }
      else
      {
        Vector3 newLocus = chunk.cameraMoveTransforms[(chunk.cameraMoveTransforms.Count)-1].position;
        newLocus.x -= 7.0f;
        newLocus.y += 7.0f;
        newLocus.z = 1;
        transform.position = newLocus;
        text.characterSize = 5;
      }
    }
    else
    {
      gameObject.SetActive(false);
    }
  }

}

/*
 * A nested scroll view that decides at the start of each drag whether to scroll itself or pass the
 * gesture to parentScroll and parentScrollPV. The decision compares the first drag delta's
 * horizontal and vertical sizes. isSelf keeps that choice for the rest of the drag. Both parents
 * receive begin and end events, but only parentScroll receives the drag updates.
 */
using UnityEngine;
   using UnityEngine.EventSystems;
   using UnityEngine.Rendering;
   using UnityEngine.UI;  
   public class VHScrollRect :ScrollRect     
   {
       public ScrollRect parentScroll;
       public CNBPageView parentScrollPV; 
       public bool isVertical = false;
       private bool isSelf;
       public override void OnBeginDrag(PointerEventData eventData)
       {
           Vector2 dragVec = new Vector2(eventData.delta.x, eventData.delta.y);
           if (isVertical)
           {
               // 如果当前是垂直滚动，默认垂直滚动,如果偏离，滚动父scrollrect
               if (Mathf.Abs(dragVec.x) < Mathf.Abs(dragVec.y))
               { 
                   isSelf = true;
                   base.OnBeginDrag(eventData);  
               }
               else
               {
                   isSelf = false;
                   parentScroll.OnBeginDrag(eventData);
                   parentScrollPV.OnBeginDrag(eventData);
               }
           }
           else
           {
               // 如果当前是水平滚动，默认水平滚动,如果偏离，滚动父scrollrect
               if (Mathf.Abs(dragVec.x) >Mathf.Abs(dragVec.y))
               { 
                   isSelf = true;
                   base.OnBeginDrag(eventData);  
               }
               else
               {
                   isSelf = false;
                   parentScroll.OnBeginDrag(eventData);
                   parentScrollPV.OnBeginDrag(eventData);
               }
           }
       }

       public override void OnDrag(PointerEventData eventData)
       {
           // Follows the choice made in OnBeginDrag, so a drag never switches targets partway
           // through.
           if (isSelf)
           {
               base.OnDrag(eventData);    
           }
           else
           {
               parentScroll.OnDrag(eventData);
           } 
       }

       public override void OnEndDrag(PointerEventData eventData)
       {
           if (isSelf)
           {
               base.OnEndDrag(eventData);   
           }
           else
           {
               parentScroll.OnEndDrag(eventData);
               parentScrollPV.OnEndDrag(eventData);
           } 
       }
   }

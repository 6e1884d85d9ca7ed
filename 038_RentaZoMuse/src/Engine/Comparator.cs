using System;


namespace RentaZo.Muse.Engine {

  /// <summary>
  /// The class computes the odds ratio. This implementation divides the formula
  /// either by the frequency of the x difference x OR for x not y (that is the 
  /// values in a 2-dim contigency table) or for y not x. The term "frequency of x" 
  /// means the number of times x occurrs in text1 multiplied by the number of times 
  /// x occurrs in text2 divded by the field 'elementCount'.
  /// </summary>
  internal class OddsRatioComparator : ComparatorBase {
    public OddsRatioComparator(int myParam, bool uniteNormalisedScoreFlag) :
      base(myParam, uniteNormalisedScoreFlag) {
    }

    public override int GetScore(int xFreq, int yFreq, float xyFreq) {
      //here follows the divergency from the standard implementation.

      float notyx = xFreq - xyFreq;
      float notxy = yFreq - xyFreq;
      // The four cells of the 2x2 table are xyFreq, notyx, notxy and notxnoty. For example, with
      // elementCount=1000, xFreq=50, yFreq=40 and xyFreq=30, the cells are 30, 20, 10 and 940, and
      // they add up to elementCount.
      float notxnoty = elementCount - xFreq - yFreq + xyFreq;
      float orDenom = notyx;
      if (orDenom == 0) {
        // When x never occurs without y, the missing factor is replaced by notxy scaled by
        // elementCount/50000. With elementCount=1000 and notxy=10, orDenom becomes 0.2.
        orDenom = (float)(notxy * elementCount) / 50000f;
      }
      else if (notxy > 0) {
        orDenom = orDenom * notxy;
      }
      else {
        // When y never occurs without x, notyx is scaled by elementCount/50000 instead of being
        // multiplied by zero.
        orDenom = orDenom * (elementCount / 50000.0f);
      }

      //the Or should never be 0 if we are here, but anyhow...
      if (orDenom == 0) {
        // If both off-diagonal cells are zero, orDenom is still zero here. This tiny floor keeps
        // the division finite.
        orDenom = 0.000001f;
      }

      // With the sample cells, orVal = 30*940 / (20*10) = 141.
      float orVal = (xyFreq * notxnoty) / orDenom;

      //so if the calculated value is smaller than the param, we set score to 0
      if (orVal < param) {
        orVal = 0;
      }

      // The cast truncates toward zero, so the fractional part of the score is dropped.
      return (int)orVal;
    }
  }

  /// <summary>
  /// This class computes the log likelyhood value for pairs of words.
  /// </summary>
  internal class LogLikelyhoodComparator : ComparatorBase {
    public LogLikelyhoodComparator(int myParam, bool uniteNormalisedScoreFlag) :
      base(myParam, uniteNormalisedScoreFlag) {
    }
    //exp_1 = tablazat::max_nu * (k_1 / tablazat::max_nu * log ( k_1 / tablazat::max_nu / ( k_1 + k_2 ))) ;
    public override int GetScore(int xFreq, int yFreq, float xyFreq) {

      float notyx = xFreq - xyFreq;
      float notxy = yFreq - xyFreq;
      float notxnoty = elementCount - xFreq - yFreq + xyFreq;
      // This term takes the log of the observed count over the expected count, so xyFreq, xFreq
      // and yFreq must all be positive for a finite value.
      double llVal = (xyFreq * Math.Log(xyFreq / (double)xFreq / (double)yFreq * elementCount));

      // A zero cell contributes 0*log(0) in the limit, so the term is skipped rather than
      // producing NaN.
      if (notyx > 0) {
        llVal += (notyx * Math.Log(notyx / (double)xFreq / (elementCount - yFreq) * elementCount));
      }

      if (notxy > 0) {
        llVal += (notxy * Math.Log(notxy / (double)yFreq / (elementCount - xFreq) * elementCount));
      }

      // Unlike the two terms above, this term has no zero guard, so a notxnoty of zero gives NaN.
      llVal += notxnoty * Math.Log(notxnoty / (double)(elementCount - xFreq) /
        (elementCount - yFreq) * elementCount);
      if (llVal < param) {
        llVal = 0;
      }

      return (int)llVal;
    }
  }


  /// <summary>
  /// This class computes the chi-squared value for pairs of words.
  /// </summary>
  internal class ChiSquaredComparator : ComparatorBase {
    public ChiSquaredComparator(int myParam, bool uniteNormalisedScoreFlag) :
      base(myParam, uniteNormalisedScoreFlag) {
    }
    //chi^2 = ( k_1 - nagy_n * p1 )^2 / ( nagy_n * p1 ) + ( k_1^2 - nagy_n * p_2 )^2 / ( nagy_n * p_2 )
    //   + ( k_2 - nagy_n * p_1 )^2 / ( nagy_n * p_1 ) + ( k_2^2 - nagy_n * p_2 )^2 / ( nagy_n * p_2 );
    public override int GetScore(int xFreq, int yFreq, float xyFreq) {
      float notyx = xFreq - xyFreq;
      float notxy = yFreq - xyFreq;
      float notxnoty = elementCount - xFreq - yFreq + xyFreq;
      double common = (xFreq * (double)yFreq) / elementCount;
      double chiVal = ((xyFreq - common) * (xyFreq - common)) / common;
      common = (xFreq * (double)(elementCount - yFreq)) / elementCount;
      chiVal += ((notyx - common) * (notyx - common)) / common;
      common = (yFreq * (double)(elementCount - xFreq)) / elementCount;
      chiVal += ((notxy - common) * (notxy - common)) / common;
      common = ((elementCount - xFreq) * (double)(elementCount - yFreq)) / elementCount;
      chiVal += ((notxnoty - common) * (notxnoty - common)) / common;

      // The sum is divided by four to scale it before the threshold and the truncation to int.
      chiVal = chiVal / 4.0;
      if (chiVal < param) {
        chiVal = 0;
      }
      return (int)chiVal;
    }
  }


  /// <summary>
  /// This class computes the phi coeff value for pairs of words.
  /// </summary>
  internal class PhiCoeffComparator : ComparatorBase {
    public PhiCoeffComparator(int myParam, bool uniteNormalisedScoreFlag) :
      base(myParam, uniteNormalisedScoreFlag) {
    }

    //fik = ( k_1 * k_2 - k_3 * k_4 ) / sqrt ( k_1 * k_2 * k_3 * k_4 )  

    public override int GetScore(int xFreq, int yFreq, float xyFreq) {
      float notyx = xFreq - xyFreq;
      float notxy = yFreq - xyFreq;
      float notxnoty = elementCount - xFreq - yFreq + xyFreq;
      // The product is zero whenever any cell is zero. The score is then zero, as phi is undefined.
      double phiVal = Math.Sqrt(xyFreq * notxnoty * notyx * notxy);
      if (phiVal == 0) return 0;
      phiVal = (xyFreq * notxnoty - notyx * notxy) / phiVal;
      // Phi lies in [-1, 1], so this multiplier is what lets the integer result be nonzero at all.
      phiVal = phiVal * 3;
      if (phiVal < param) {
        phiVal = 0;
      }
      return (int)phiVal;
    }
  }


  /// <summary>
  /// This class computes the t-score value for pairs of words.
  /// </summary>
  internal class TScoreComparator : ComparatorBase {
    public TScoreComparator(int myParam, bool uniteNormalisedScoreFlag) :
      base(myParam, uniteNormalisedScoreFlag) {
    }

    //t-score = ( k_1 - k_1 * k_2 / darab ) / sqrt ( k_1 )

    public override int GetScore(int xFreq, int yFreq, float xyFreq) {

      double tVal = (xFreq * (double)yFreq) / elementCount;
      // The denominator is the square root of the observed joint count, so xyFreq must be
      // positive.
      tVal = (xyFreq - tVal) / Math.Sqrt(xyFreq);
      // The multiplier stretches small t-values before they are truncated to int.
      tVal *= 15;
      if (tVal < param) {
        tVal = 0;
      }
      return (int)tVal;
    }
  }


  /// <summary>
  /// This class computes the total mutual information value for pairs of words.
  /// </summary>
  internal class TMIComparator : ComparatorBase {
    public TMIComparator(int myParam, bool uniteNormalisedScoreFlag) :
      base(myParam, uniteNormalisedScoreFlag) {
    }

    //tmi = k_1/darab * log( k_1 / ( k_1 + k_2 ) * ( k_1 + k_3 )  ) +  k_3/darab * log( k_3 / ( k_3 + k_4 ) * ( k_1 + k_3 ) )
    //      + k_2/darab * log( k_2 / ( k_2 + k_1 ) * ( k_2 + k_4 ) )  +  k_4/darab * log( k_4 / ( k_3 + k_4 ) * ( k_2 + k_4 ) ) ;
    public override int GetScore(int xFreq, int yFreq, float xyFreq) {
      float notyx = xFreq - xyFreq;
      float notxy = yFreq - xyFreq;
      float notxnoty = elementCount - xFreq - yFreq + xyFreq;
      double common = (xFreq * (double)yFreq) / elementCount;
      double tmiVal = (xyFreq / (double)elementCount) * Math.Log(xyFreq / common);
      common = (xFreq * (double)(elementCount - yFreq)) / elementCount;
      if (notyx > 0) tmiVal += (notyx / (double)elementCount) * Math.Log(notyx / common);
      common = (yFreq * (double)(elementCount - xFreq)) / elementCount;
      if (notxy > 0) tmiVal += (notxy / (double)elementCount) * Math.Log(notxy / common);
      common = ((elementCount - xFreq) * (double)(elementCount - yFreq)) / elementCount;
      tmiVal = tmiVal + (notxnoty / (double)elementCount) * Math.Log(notxnoty / common);

      // Mutual information per element is far below 1, so this large multiplier brings it into an
      // integer range.
      tmiVal *= 170000;
      if (tmiVal < param) {
        tmiVal = 0;
      }
      return (int)tmiVal;
    }
  }

}

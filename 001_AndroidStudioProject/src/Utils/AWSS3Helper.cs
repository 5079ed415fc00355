using System.Configuration;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

namespace CoreWlcClient
{
    public static class AWSS3Helper
    {
        // Uploads the file to the bucket and endpoint named in appSettings; returns the object's URL
        public static string uploadFileToS3(string path, string key)
        {
            string serviceUrl = ConfigurationManager.AppSettings["S3ServiceURL"];
            string bucket = ConfigurationManager.AppSettings["S3BucketName"];
            // standard retries: an unreachable S3 fails in seconds, the retry queue tries again later
            AmazonS3Config config = new AmazonS3Config { ServiceURL = serviceUrl, ForcePathStyle = true, RetryMode = RequestRetryMode.Standard };
            BasicAWSCredentials credentials = new BasicAWSCredentials(ConfigurationManager.AppSettings["AWSAccessKey"], ConfigurationManager.AppSettings["AWSSecretKey"]);
            // Each call makes a new client and disposes it after the upload. PutObject throws on
            // failure, so no URL is returned then.
            using (AmazonS3Client client = new AmazonS3Client(credentials, config))
            {
                client.PutObject(new PutObjectRequest { BucketName = bucket, Key = key, FilePath = path, CannedACL = S3CannedACL.PublicRead });
            }
            // Path-style URL to match ForcePathStyle: service URL, then bucket, then key. TrimEnd
            // avoids a double slash when the setting ends in '/'. The key is not encoded.
            return serviceUrl.TrimEnd('/') + "/" + bucket + "/" + key;
        }
    }
}

#!/usr/bin/env python3
"""Stand-in for the launcher's download server: serves a site folder as static files on 127.0.0.1.

Usage: serve.py PORT [ROOT]   (ROOT defaults to stubs/server, whose demo/ is the demo site)
First it makes ROOT/demo/jre.zip, the Java runtime, from the build of the stand-in java.exe
(stubs/java): one top folder holding bin/java.exe. Requests are logged on stderr."""
import functools
import glob
import http.server
import os
import sys
import zipfile

here = os.path.dirname(os.path.abspath(__file__))
port = int(sys.argv[1])
root = sys.argv[2] if len(sys.argv) > 2 else os.path.join(here, "server")

java = max(glob.glob(os.path.join(here, "java", "bin", "*", "net48", "java.exe")), key=os.path.getmtime)
with zipfile.ZipFile(os.path.join(root, "demo", "jre.zip"), "w") as jre:
    jre.writestr("jre/", "")
    jre.writestr("jre/bin/", "")
    jre.write(java, "jre/bin/java.exe")

class Handler(http.server.SimpleHTTPRequestHandler):
    def send_error(self, code, message=None, explain=None):
        # The standard reason phrase ("404 Not Found"), as web servers send it.
        super().send_error(code, None, explain)


handler = functools.partial(Handler, directory=root)
http.server.ThreadingHTTPServer(("127.0.0.1", port), handler).serve_forever()

#!/usr/bin/env python3
# Stand-in for the release server, not the real one: serves a folder of release files over http on 127.0.0.1
# and first writes that folder's Bootstrap.xml from the files in it, with the checksum computed from each file.
# Usage: release_server.py <folder> <port>
import functools, hashlib, http.server, os, sys

folder, port = sys.argv[1], int(sys.argv[2])
lines = ['<bootstrap>']
for name, file in [('client', 'Client.jar'), ('jre', 'jre.zip'), ('launcher', 'Launcher.exe')]:
    path = os.path.join(folder, file)
    if os.path.isfile(path):
        with open(path, 'rb') as f:
            checksum = hashlib.sha256(f.read()).hexdigest()
        lines += ['  <object>', f'    <name>{name}</name>', f'    <path>http://127.0.0.1:{port}/{file}</path>',
                  f'    <checksum>{checksum}</checksum>', '  </object>']
lines.append('</bootstrap>')
with open(os.path.join(folder, 'Bootstrap.xml'), 'w') as f:
    f.write('\n'.join(lines) + '\n')
handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=folder)
http.server.ThreadingHTTPServer(('127.0.0.1', port), handler).serve_forever()
